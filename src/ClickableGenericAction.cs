/*
 * Base class for menu buttons. Each frame it reads the first touch; when a new touch ray hits this
 * object's collider, it tints the button, plays the click sound and runs the subclass's
 * ExecuteAction. Touches that begin while another action is running are ignored, and any touch
 * release restores the tint.
 */
using UnityEngine;

public abstract class ClickableGenericAction : GenericAction
{
    private static int menuLayerMask = 1 << 12;
    private static Color HIT_COLOR = new Color(0.7f, 0.7f, 0.7f, 1f);

    private Color colorBuffer = HIT_COLOR;

    public bool clickAnimation = true;

    public abstract void ExecuteAction();

    public void Update()
    {
        bool clicked = false;
        bool unclicked = false;
        Vector3 touchPos = Vector3.zero;
        if (Input.touches.Length > 0)
        {
            Touch firstTouch = Input.touches[0];
            // executingMenuAction is true only while ExecuteAction runs, so a touch that begins
            // during that time is logged and dropped.
            if (firstTouch.phase == TouchPhase.Began && !currentConfig.executingMenuAction)
            {
                touchPos = firstTouch.position;
                clicked = true;
            }
            else if (firstTouch.phase == TouchPhase.Began && currentConfig.executingMenuAction)
            {
                Debug.LogWarning("COUGHT menu touch during action!");
            }
            else if (firstTouch.phase == TouchPhase.Ended)
            {
                touchPos = firstTouch.position;
                unclicked = true;
            }
        }
        RaycastHit hit;
        if (clicked
            && collider.Raycast(Camera.main.ScreenPointToRay(touchPos), out hit, Mathf.Infinity))
        {
            if (clickAnimation)
            {
                colorBuffer = renderer.material.color;
                renderer.material.color = HIT_COLOR;
            }
            GlobalMenuAudio.clickAudio.Play();
            currentConfig.executingMenuAction = true;
            ExecuteAction();
            currentConfig.executingMenuAction = false;
        }
        else if (unclicked)
        {
            UnclickButton();
        }
    }

    public void UnclickButton()
    {
        // colorBuffer starts as HIT_COLOR, so a release before this button has ever been hit
        // leaves its color unchanged.
        if (clickAnimation && colorBuffer != HIT_COLOR)
        {
            renderer.material.color = colorBuffer;
        }
    }
}
