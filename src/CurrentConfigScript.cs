/*
 * Runs at scene start and creates the persistent CurrentConfigHolder with a CurrentConfig once; it
 * finds the holder by name, so later scenes reuse it. It then disables the compass, keeps the
 * screen awake, and passes the build type to PlayerPrefs and the ad controller.
 */
using UnityEngine;

public class CurrentConfigScript : MonoBehaviour
{

    void Awake()
    {
        Debug.Log("DISABLING COMPASS");
        Input.compass.enabled = false;
        Debug.Log("PREVENTING SLEEP");
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (!GameObject.Find("CurrentConfigHolder"))
        {
            GameObject currentConfigHolder = new GameObject("CurrentConfigHolder");
            currentConfigHolder.AddComponent("CurrentConfig");
            DontDestroyOnLoad(currentConfigHolder);
        }
        Debug.Log("BuildType is " + CurrentConfig.BUILD_TYPE);
        PlayerPrefs.SetString("BuildType", CurrentConfig.BUILD_TYPE.ToString());
        AdvertiseController.SetBuildTypePreference(CurrentConfig.BUILD_TYPE.ToString());
    }

}
