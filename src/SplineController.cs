/*
 * Runs a camera flyover before the race along a spline through the children of SplineRoot and
 * shows captions during it. Start collects and name-sorts the spline points and captions, sets the
 * caption fonts by screen width, makes the captions transparent and then deactivates the spline
 * root. FollowSpline, called later, keeps the screen awake and feeds the points plus the bird
 * camera's starting pose into the SplineInterpolator. It puts the player name into the captions
 * and starts the interpolation. When a StartScript is given, StartScript.ReadyForRace is passed as
 * the callback.
 */
using UnityEngine;

/******************************************
 *
 * SplineController
 * –Sets up spline reflections
 * –Toggles Transforms at runtime
 *
 * Parent is a dummy transform that holds the Transforms of interest
 *
 ******************************************/


[RequireComponent(typeof(SplineInterpolator))]
[AddComponentMenu("Splines/Spline Controller")]
public class SplineController : MonoBehaviour
{


    // instance of unity components
    SplineInterpolator mSplineInterp;

    // valid input
    // -the needed data for SplineInterpolator Setup
    // -position of transforms (to create clean bsplines)
    Transform[] mTransforms;

    // –uses sorted list to find text objects with same
    // –base name, but different numeric suffix
    GUIText[] mTexts;

    /// <summary>
    /// The caption named InfoText, kept out of mTexts and handed to the interpolator separately.
    /// </summary>
    GUIText infoText;


    /*** user defined inputs ***/

    // -the root to the splines to be used
    public GameObject SplineRoot;

    // -transform used to store the location of camera transitions
    public GameObject OverviewText;

    // -time to wait before transition (not considering ease-in/out)
    public float Duration = 10.0F;

    // -orientation
    // - spline control points aligned to their associated transform
    // - interpolated between rotations
    [HideInInspector]
    public eOrientationMode OrientationMode;

    // -wrap mode
    // - default
    // - loop
    // - ping pong
    [HideInInspector]
    public eWrapMode WrapMode;


    public Font regularFont;
    public Font smallFont;
    public Material regularFontMaterial;
    public Material smallFontMaterial;
    

    void Start()
    {
        // set instances of common MonoBehaviour components
        mSplineInterp = GetComponent(typeof(SplineInterpolator)) as SplineInterpolator;

        // orient transform to base parameter
        mTransforms = GetTransforms();
        mTexts = GetTexts();

        // hide all transforms
        DisableTransforms();
    }

    /// <summary>
    /// Spreads the point times evenly over Duration: with Duration 10 and 5 points, point i gets
    /// time 2*i, which gives 0, 2, 4, 6 and 8.
    /// </summary>
    private void SetupSplineInterpolator(SplineInterpolator interp, Transform[] trans, string pName)
    {
        // setup
        interp.Reset(trans.Length, mTexts, Duration, infoText);

        // add the points
        // avg delta time for a known duration and number of splines
        float delta = Duration / trans.Length;
        int i = 0;
        for ( ; i < trans.Length; i++)
        {
            interp.AddPoint(i, trans[i].position, trans[i].rotation, delta * i, new Vector2(0.0f, 1.0f));
        }

        BirdCamera bc = Camera.mainCamera.GetComponent(typeof(BirdCamera)) as BirdCamera; 
        if (bc.target != null) {
            // When the bird camera has a target, its starting pose is added as the last point at
            // time delta*trans.Length, so the flyover ends where the race camera begins. With 5
            // points and Duration 10 that time is 10.
            interp.AddPoint(trans.Length, bc.GetInitialPosition(), bc.GetInitialRotation(), delta * i, new Vector2(0.0f, 1.0f));
        }

        if (mTexts != null) {
            // Only the first caption is made visible here. Every caption gets <PLAYER> replaced by
            // the name, and a null name removes the token.
            mTexts[0].guiText.enabled = true;
            for (int i1 = 0; i1 < mTexts.Length; i1++) {
                mTexts[i1].text = mTexts[i1].text.Replace("<PLAYER>", pName);
            }
        }
	    
    }

    // (.. CONTROLLER SPECIFIC ..)
    // SplineControllers' Root should have n-number of children which will be converted into splines
    private Transform[] GetTransforms()
    {
        // valid input
        if (SplineRoot != null)
        {
            // extract
            object[] components = SplineRoot.GetComponentsInChildren(typeof(Transform));

            // init temp array (ignore SplineRoot)
            Transform[] buffer = new Transform[ components.Length - 1 ];

            // assign
            int i = 0,
                n = 0;

            // Copies every found transform except the root itself. The buffer is one shorter
            // because GetComponentsInChildren includes the root.
            while ( i < buffer.Length )
            {
                // ignore root (get only splines)
                if ( ((Transform)components[n]).transform != SplineRoot.transform )
                {
                    buffer[i] = ((Transform)components[n]).transform; 
                    i++;
                }
                n++;
            }

            // sort by name
            System.Array.Sort(buffer, delegate(Transform a, Transform b) {
                // Uses a string compare, so numeric suffixes need equal width: "p10" sorts before
                // "p2".
                return a.name.CompareTo(b.name);
            });

            // return
            return buffer;
        }

        // invalid
        return null;
    }

    private GUIText[] GetTexts()
    {
        // Screens narrower than 480 px get the small font and material.
        Font font = Screen.width < 480 ? smallFont : regularFont;
        Material mat = Screen.width < 480 ? smallFontMaterial : regularFontMaterial;
        
        if ( OverviewText != null ) 
        {
            // extract
            object[] components = OverviewText.GetComponentsInChildren(typeof(GUIText));

            // init temp array (ignore InfoText)
            GUIText[] buffer = new GUIText[ components.Length - 1 ];

            // assign
            int n = 0;

            for (int i = 0 ; i < components.Length; i++)
            {
                // keep the info text apart from the others
                if (( (GUIText)components[i] ).name == "InfoText")
                {
                    infoText = ( (GUIText)components[i] ).guiText;
                    infoText.material = mat;
                    infoText.font = font;
                }
                else
                {
                    buffer[n] = ( (GUIText)components[i] ).guiText;
                    buffer[n].material = mat;
                    buffer[n].font = font;
                    // Alpha 0 makes the caption start fully transparent.
                    buffer[n].material.color = new Color32(255, 255, 255, 0);
                    n++;
                }
            }

            // sort by name
            System.Array.Sort(buffer, delegate(GUIText a, GUIText b) {
                return a.name.CompareTo(b.name);
            });

            // return
            return buffer;
        }

        // invalid
        return null;
    }


    private void DisableTransforms() {
        // disable
        if ( SplineRoot != null ) 
        {
            // Runs after the points are collected in Start, because GetComponentsInChildren skips
            // inactive objects. The cached positions stay usable after this.
            SplineRoot.SetActiveRecursively(false);
        }
    }


    public void FollowSpline ( StartScript start ) {
        Debug.Log("[SplineController] PREVENTING SLEEP");
		// The sleep timeout is turned off so the screen stays on, and nothing here turns it back
		// on.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // valid parameters
        if (mTransforms.Length > 0 ) {

            // init
            SetupSplineInterpolator(mSplineInterp, mTransforms, start != null ? start.currentConfig.userName : null);

            // notify
            if (start == null) {
                mSplineInterp.StartInterpolation(null, true, WrapMode);
            } else {
                mSplineInterp.StartInterpolation(start.ReadyForRace , true, WrapMode);
            }
            
        }
    }
}
