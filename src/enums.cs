/// <summary>
/// Shared enumerations and one delegate type; several are tied by position to other code, so member
/// order matters. Track order indexes the TrackScript tables, the first six Achievement members
/// follow that track order, and the beat_designer members come in per-track blocks in CarBrand
/// order.
/// </summary>
public enum Achievement
{
    /// <summary>
    /// These six mirror Track one for one, so (Achievement)(int)Track.Canyon is win_canyon, the
    /// same entry WIN_ACHIEVEMENT holds at index 2.
    /// </summary>
    win_blight,
    win_dockyard,
    win_canyon,
    win_factory,
    win_depot,
    win_rockies,
    
    all_on_the_box,
    qualified,
    win_tournament,
    dominate_tournament,
    
    all_cars_tournament,
    
    tourpoints_small_time,
    tourpoints_big_time,
    
    no_powerup_tournament,
    two_elbows,
    three_elbows,
    always_the_first,
    torment_master,
    lap_an_opponent,
    all_powerups,
    win_all_tracks,
    total_domination,
    
    mileage_small_time,
    mileage_big_time,
    
    last_first,
    never_passed,
    
    all_cars_trial,       
    all_cars_all_trials,
    
    avoid_obstacles,
    avoid_opponents,
    
    sniper,
    reverse,
    tour_minimalist,
    
    /// <summary>
    /// Six per track, with tracks in Track order and cars in CarBrand order.
    /// </summary>
    beat_designer_blight_beetle,
    beat_designer_blight_ratcar,
    beat_designer_blight_pickup,
    beat_designer_blight_cadillac,
    beat_designer_blight_bun,
    beat_designer_blight_interceptor,
    
    beat_designer_dockyard_beetle,
    beat_designer_dockyard_ratcar,
    beat_designer_dockyard_pickup,
    beat_designer_dockyard_cadillac,
    beat_designer_dockyard_bun,
    beat_designer_dockyard_interceptor,
    
    beat_designer_canyon_beetle,
    beat_designer_canyon_ratcar,
    beat_designer_canyon_pickup,
    beat_designer_canyon_cadillac,
    beat_designer_canyon_bun,
    beat_designer_canyon_interceptor,
    
    beat_designer_factory_beetle,
    beat_designer_factory_ratcar,
    beat_designer_factory_pickup,
    beat_designer_factory_cadillac,
    beat_designer_factory_bun,
    beat_designer_factory_interceptor,
    
    beat_designer_depot_beetle,
    beat_designer_depot_ratcar,
    beat_designer_depot_pickup,
    beat_designer_depot_cadillac,
    beat_designer_depot_bun,
    beat_designer_depot_interceptor,
    
    beat_designer_rockies_beetle,
    beat_designer_rockies_ratcar,
    beat_designer_rockies_pickup,
    beat_designer_rockies_cadillac,
    beat_designer_rockies_bun,
    beat_designer_rockies_interceptor
}


public enum AiState 
{ 
    Retracting,
    Passing,
    /// <summary>
    /// WaypointScript sets this when an AI car passes its active waypoint.
    /// </summary>
    Switching,
    Finishing,

    Starting,
    Driving,

    Stopped,
    Waiting
}  


/// <summary>
/// With Full, TrackScript.isAvailable accepts every track.
/// </summary>
public enum BuildType { Free, Full }


public enum CarBrand
{
    /// <summary>
    /// Numbering starts at 1, so Beetle is 1 and Interceptor is 6, and a CarBrand of 0 matches no
    /// member.
    /// </summary>
    Beetle = 1,
    Ratcar,
    Pickup,
    Cadillac,
    Bun,
    Interceptor
}


public enum Difficulty { Easy, Hard }


public enum GameMode { TimeTrial, QuickRace, Tournament }


public enum MenuChangeMode
{
    Left,
    Right
}


public enum MenuShiftMode
{
    Left,
    Right
}

public enum OFAction
{
    Leaderboards,
    Achievements,
    Dashboard,
}

public enum OFLeaderboard
{
    Timetrial = 971136,
}

public delegate void OnEndCallback();

public enum PowerupType
{
    /// <summary>
    /// Zero is the default value, so an unset PowerupType reads as Nothing.
    /// </summary>
    Nothing = 0,

    Elbows,
    Switcher,
    Jet,
    TimeWarp
}

/// <summary>
/// This order is the index into TrackScript's parallel arrays; reordering shifts every lookup.
/// </summary>
public enum Track { Blight, Dockyard, Canyon, Factory, Depot, Rockies };

public enum eEndPointsMode 
{ 
    AUTO, 
    AUTOCLOSED, 
    EXPLICIT 
}

public enum eOrientationMode 
{
    NODE, 
    TANGENT
}

public enum eWrapMode 
{
    ONCE, 
    LOOP
}
