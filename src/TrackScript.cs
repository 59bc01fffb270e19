/*
 * Maps each track to its scene name, win achievement and tire stiffness values through static
 * arrays indexed by the Track value, and decides from the config whether a track is locked or
 * available. Awake sets currentTrack from the loaded scene name.
 */
using UnityEngine;

public class TrackScript : MonoBehaviour
{
    /// <summary>
    /// Only Rockies can be locked, and only until win_tournament is unlocked; every other track
    /// returns false.
    /// </summary>
    public static bool isLocked(CurrentConfig cc)
    {
        if (cc.track == Track.Rockies
                    && !cc.achievements.isUnlocked(Achievement.win_tournament))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Blight and Dockyard are available in any build; the other four only when BUILD_TYPE is Full.
    /// </summary>
    public static bool isAvailable(CurrentConfig cc)
    {
        if (cc.track == Track.Dockyard
            || cc.track == Track.Blight
            || CurrentConfig.BUILD_TYPE == BuildType.Full)
        {
            return true;
        }

        return false;
    }

    void Awake()
    {
        // If no scene name matches, currentTrack keeps its default, Track.Blight.
        for (int ii = 0; ii < TRACK_NAMES.Length; ++ii)
        {
            if (Application.loadedLevelName.Equals(TRACK_NAMES[ii]))
            {
                currentTrack = (Track)ii;
            }
        }
    }

    [HideInInspector]
    public Track currentTrack;

    public static string getTrackName(Track t)
    {
        // Track.Canyon is 2, so this returns "level_03_v02"; by position Depot gives
        // "level_06_v01".
        return TrackScript.TRACK_NAMES[(int)t];
    }

    /// <summary>
    /// All four tables hold six entries in Track order and must keep that length and order.
    /// </summary>
    [HideInInspector]
    public static string[] TRACK_NAMES = 
        new string[] { "level_01_v12"
                     , "level_02_v02"
                     , "level_03_v02"
                     , "level_04_v01"
                     , "level_06_v01"
                     , "level_05_v02"};
    
    [HideInInspector]
    public static Achievement[] WIN_ACHIEVEMENT =
        new Achievement[] { Achievement.win_blight
                          , Achievement.win_dockyard
                          , Achievement.win_canyon
                          , Achievement.win_factory
                          , Achievement.win_depot
                          , Achievement.win_rockies};
    
    [HideInInspector]
    public static float[] HIGH_TIRE_STIFF = new float[] 
            { 1
            , 2.5f
            , 2.5f
            , 2.5f
            , 2.5f
            , 2
            };

    [HideInInspector]
    public static float[] LOW_TIRE_STIFF = new float[] 
            { 0
            , 0.3f
            , 0.3f
            , 0.3f
            , 0.3f
            , 0.2f
            };
    
    
    public GameObject[] obstaclePrefabs;
}
