/*
 * Menu button that slides the current menu plane off-screen and a target plane into the centre
 * over a fixed number of frames. StartShifting places the target to one side, moves any car or
 * track chooser onto it, shows the target title if one is set, and sets change. Update then runs
 * the eased slide one frame at a time. When the slide ends, it hides and recentres the old root,
 * calls the PostShiftAction hook that subclasses override, and releases the button. While a slide
 * runs, currentConfig.executingMenuAction stays true and the base Update is skipped.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MenuShiftAction : ClickableGenericAction
{
    /// <summary>
    /// True only while a slide is running; Update drives the slide only while it is set.
    /// </summary>
    bool change;
    private Transform originPlane;
    private Transform targetPlane;
    /// <summary>
    /// Frame counter for the slide, running from -HALF_LENGTH up to HALF_LENGTH + OFFSET_LENGTH.
    /// </summary>
    private int cnt;
    
    public Transform targetMenu; /* New plane to which the current menu should shift */
    public MenuShiftMode mode;   /* Direction to shift to the new menu */

    public Transform targetTitle; /* New title to show (if any) */
    public bool removeTitle;      /* Whether transition is to a new title or to remove the current one */

    public Transform carChooserElement; /* A car chooser that should be relocated (if any) to the target menu */
    public Transform trackChooserElement; /* A track chooser that should be relocated (if any) to the target menu */

    static float SIDE_DISPLACEMENT = 60;
    
    static Vector3 CENTRAL_POSITION = Vector3.zero;
    static Vector3 LEFT_POSITION = new Vector3(-SIDE_DISPLACEMENT, 0, 0);
    static Vector3 RIGHT_POSITION = new Vector3(SIDE_DISPLACEMENT, 0, 0);

    static float SIDE_OFFSET = 1;
    
    static Vector3 LEFT_OFFSET = new Vector3(-SIDE_OFFSET, 0, 0);
    static Vector3 RIGHT_OFFSET = new Vector3(SIDE_OFFSET, 0, 0);

    /// <summary>
    /// The eased slide takes 15 frames each side of the midpoint, then the target settles over 5
    /// more frames.
    /// </summary>
    static int HALF_LENGTH = 15;
    static int OFFSET_LENGTH = 5;

    static Vector3 TITLE_START_POSITION = new Vector3(0, 60, 0);
    static Vector3 TITLE_FINAL_POSITION = new Vector3(0, 14.2f, 0);

    public override void ExecuteAction()
    {
        // transform.root is used as the plane to move out, and Update hides transform.root at the
        // end, so this button must sit inside the menu it leaves.
        StartShifting(transform.root, targetMenu, mode);
    }

    public virtual void PostShiftAction()
    {
    }

    protected void StartShifting(Transform origin, Transform target, MenuShiftMode dir)
    {
        mode = dir;
        originPlane = origin;
        targetPlane = target;
        // The choosers are reparented so they slide in with the target plane.
        if (carChooserElement)
            carChooserElement.parent = targetPlane;
        if (trackChooserElement)
            trackChooserElement.parent = targetPlane;

        // The target starts on the side it enters from: +60 for Right mode (the old plane leaves
        // to -60), and -60 otherwise.
        if (mode == MenuShiftMode.Right)
        {
            targetPlane.position = RIGHT_POSITION;
        }
        else
        {
            targetPlane.position = LEFT_POSITION;
        }

        cnt = -HALF_LENGTH;
        targetPlane.gameObject.SetActiveRecursively(true);

        if (targetTitle && !removeTitle)
        {
            targetTitle.gameObject.SetActiveRecursively(true);
            targetTitle.position = TITLE_START_POSITION;
        }

        change = true;

        // The target's OK button, if it has one, is pointed back at the plane being left, so
        // pressing it returns here.
        Transform carSelectOkBtn = targetPlane.FindChild("CarSelectButtonOk");
        if (carSelectOkBtn)
        {
            (carSelectOkBtn.GetComponent(typeof(MenuShiftAction)) as MenuShiftAction).targetMenu = originPlane;
        }
        // Needs GlobalMenuAudio to have been enabled first; otherwise shiftAudio is null.
        GlobalMenuAudio.shiftAudio.Play();
    }

    void Update()
    {
        if (change)
        {
            currentConfig.executingMenuAction = true;

            // Eases in and out. For cnt from -15 to 0 the value rises from 0 to 0.5 (cnt = -15
            // gives 0, cnt = 0 gives 0.5). For cnt > 0 it is mirrored by 1 - p, so cnt = 15 gives
            // 1. Past 15, (1 - cnt/15) turns negative, but the fourth power stays positive; for
            // example cnt = 20 gives about 0.994.
            float percentage = Mathf.Pow(1 - Mathf.Abs((float)cnt / HALF_LENGTH), 4) * 0.5f;
            
            if (cnt > 0)
            {
                percentage = 1 - percentage;
            }

            if (mode == MenuShiftMode.Right)
            {
                originPlane.position = Vector3.Lerp(CENTRAL_POSITION, LEFT_POSITION, percentage);
                if (cnt <= HALF_LENGTH)
                {
                    // The target first slides one unit past the centre ...
                    targetPlane.position = Vector3.Lerp(RIGHT_POSITION, LEFT_OFFSET, percentage);
                }
                else
                {
                    // ... then settles back to the centre in five linear steps, for example 0.2 at
                    // cnt = 16 and 1.0 at cnt = 20.
                    targetPlane.position = Vector3.Lerp(LEFT_OFFSET, CENTRAL_POSITION, (float)(cnt - HALF_LENGTH) / OFFSET_LENGTH);
                }
            }
            else
            {
                originPlane.position = Vector3.Lerp(CENTRAL_POSITION, RIGHT_POSITION, percentage);
                if (cnt <= HALF_LENGTH)
                {
                    targetPlane.position = Vector3.Lerp(LEFT_POSITION, RIGHT_OFFSET, percentage);
                }
                else
                {
                    targetPlane.position = Vector3.Lerp(RIGHT_OFFSET, CENTRAL_POSITION, (float)(cnt - HALF_LENGTH) / OFFSET_LENGTH);
                }
            }

            if (targetTitle)
            {
                if (removeTitle)
                {
                    targetTitle.position = Vector3.Lerp(TITLE_FINAL_POSITION, TITLE_START_POSITION, percentage);
                }
                else
                {
                    targetTitle.position = Vector3.Lerp(TITLE_START_POSITION, TITLE_FINAL_POSITION, percentage);
                }
            }

            cnt++;

            // The slide ends once cnt reaches 21, after 36 Update calls in all.
            if (cnt > HALF_LENGTH + OFFSET_LENGTH)
            {
                change = false;
                // Deactivates the menu this button belongs to and moves it back to the origin,
                // ready for the next time it is shown.
                transform.root.gameObject.SetActiveRecursively(false);
                transform.root.position = Vector3.zero;
                if (targetTitle && removeTitle)
                {
                    targetTitle.gameObject.SetActiveRecursively(false);
                }

                // Hook for subclasses, run before the button is released and the menu lock is
                // cleared.
                PostShiftAction();
                UnclickButton();
                currentConfig.executingMenuAction = false;
            }
        }
        else
        {
            // Normal button handling runs only while no slide is in progress.
            base.Update();
        }
    }
}
