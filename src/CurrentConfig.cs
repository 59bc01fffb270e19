/*
 * Holds the game's settings and progress, writing each setting to PlayerPrefs as it is set and
 * restoring all of them in Awake. Awake compares the saved build id with BUILD_ID and loads the
 * saved tournament only when they match, then loads achievements and starts polling the online
 * service for the user name. Ghost recordings and best times are kept per track and car under keys
 * built from the track name and car, with ".of" keys for data fetched online when ofGhost is set.
 * Achievements calls SaveAchievements after each unlock and after each race.
 */
using System;
using System.Text;
using UnityEngine;

public class CurrentConfig : MonoBehaviour{

	//HideInInspector variables

    [HideInInspector]
	public bool reflipEnabled;
    [HideInInspector]
    public bool executingMenuAction;
    [HideInInspector]
    public OpenFeintFacade ofFacade;

	[HideInInspector]
	public const bool DBG_NO_SKIDMARS = false;
	[HideInInspector]
	public const bool DBG_NO_SKIDSMOKE = false;
	[HideInInspector]
	public const bool DBG_NO_SKIDSOUND = false;
	[HideInInspector]
	public const bool DBG_NO_DRAG = false;
	[HideInInspector]
	public const bool DBG_ALL_SAME_CAR = false;
	[HideInInspector]
	public const bool DBG_NO_POWERUPS = false;
	[HideInInspector]
	public const bool DBG_NO_OBSTACLES = false;
	[HideInInspector]
	public const bool DBG_NO_COLL_HELPER = false;
	[HideInInspector]
	public const bool DBG_NO_TIMER = false;
	[HideInInspector]
	public const bool DBG_NO_CAR_LABELS = false;
	[HideInInspector]
	public const bool DBG_NO_ENGINE_SOUND = false;
	[HideInInspector]
	public const bool DBG_NO_WRONG_WAY_HELPER = false;
	[HideInInspector]
	public const bool DBG_AI_NO_PASSING = false;
	[HideInInspector]
	public const bool DBG_AI_NO_RETRACTING = false;
	[HideInInspector]
	public const int BUILD_ID = -99;
	[HideInInspector]
	public static BuildType BUILD_TYPE = BuildType.Full;
	[HideInInspector]
	public const string BUY_URL = "market://details?id=pl.brasavo.cardust.full";
	/// <summary>
	/// Achievements gives its full-field awards only when the opponent count equals this value.
	/// </summary>
	[HideInInspector]
	public const int MAX_OPP_NUMBER = 5;
	/// <summary>
	/// InitRaceSettings tracks always_the_first only for quick races with this many laps.
	/// </summary>
	[HideInInspector]
	public const int MAX_LAPS_NUMBER = 4;
	[HideInInspector]
	public const int OBSTACLE_NUMBER = 3;
	[HideInInspector]
	public const float DELAY_AFTER_FINISH = 2.0f;

	[HideInInspector]
	public GameMode gameMode=GameMode.QuickRace;
	[HideInInspector]
	public bool gameJustStarted = true;

	private string _userName;
	private CarBrand _car=CarBrand.Beetle;
	private Track _track=Track.Dockyard;
	private int _opponentsNumber;
	private int _lapsNumber;
	
	 [HideInInspector]
	public bool trackingPlayer = true;
	 [HideInInspector]
	public int trackingAINumber;
	 [HideInInspector]
	public bool ofGhost = false;
	 public int callCounter = 0;
	 private int approveCounter = 0;
	
	private Tournament _tournament;
	private bool _finishedTournamentRace = false;
	
	private float _musicVolume;
	private float _fxVolume;
	private Difficulty _difficulty;
	
	private Achievements _achievements;
	
	void Awake() {
		// When no build id is saved, the default equals BUILD_ID, so a first launch takes the
		// same-build branch.
		int prefsBuildId = PlayerPrefs.GetInt("All.BuildId", BUILD_ID);
		// A lower saved id means the saved tournament string may not match this build's format, so
		// it is discarded instead of parsed.
		if(prefsBuildId < BUILD_ID) 
		{//app was updated, new preferences need to be reset
			Debug.Log ("CC WARNING: Detected newer build version vs. saved preferences.");
			Debug.Log ("CC WARNING: Forced to reset Tournament.");
		    ResetTournament();  
		}
		else if(prefsBuildId > BUILD_ID)
		{
			Debug.LogWarning ("CC WARNING: Detected older build version vs. saved preferences. This is unexpected!");
		}
		else 
		{
			Debug.Log ("CC: Same build version vs. saved prefs.");
		    //loading tournament
 			string tournamentState = PlayerPrefs.GetString("All.Tournament",null);
			// A string of only whitespace counts as no saved tournament.
			if(tournamentState!=null && !tournamentState.Trim().Equals(String.Empty)) {
				_tournament = new Tournament(tournamentState);
			}
		}

		//restoring preferences
	    _userName = PlayerPrefs.GetString("All.UserName", "Player");
	    // The car defaults to 1, the lowest value that the 1-based car index in Achievements
	    // accepts.
	    _car = (CarBrand)(PlayerPrefs.GetInt("All.Car", 1));
	    _track = (Track)(PlayerPrefs.GetInt("All.Track", 0));
	    _opponentsNumber = PlayerPrefs.GetInt("QuickRace.OpponentNumber", 5);
	    _lapsNumber = PlayerPrefs.GetInt("QuickRace.LapsNumber", 3);
	    _musicVolume = PlayerPrefs.GetFloat("All.MusicVolume", 0.5f);
	    _fxVolume = PlayerPrefs.GetFloat("All.FXVolume", 0.7f);
		_difficulty = (Difficulty)PlayerPrefs.GetInt("All.Difficulty",0);

	    //loading achievements
	    string achievementsState = PlayerPrefs.GetString("All.Achievements", null);
	    // A null or empty saved string gives a fresh Achievements.
	    _achievements = new Achievements(achievementsState);

		gameMode = GameMode.QuickRace;
		
		// Records this build's id so that later launches compare against it.
		PlayerPrefs.SetInt("All.BuildId", BUILD_ID);
		PlayerPrefs.Save();
		
		Debug.Log ("Current Config --- initializing ofacade");
		ofFacade = new OpenFeintFacade();
		OpenFeintController.Setup(this);
 	
        getOFUserName();
	}

    /// <summary>
    /// Setting the name stops the polling started by getOFUserName, so a name chosen here is not
    /// overwritten later. GetCurrentOFUserName also assigns the name through this setter.
    /// </summary>
    public string userName
    {
        get { return _userName; }
        set { _userName = value; 
	        PlayerPrefs.SetString("All.UserName", value);    
                CancelInvoke("GetCurrentOFUserName");
            }
    }

    /// <summary>
    /// Like the other setters, this writes the preference key but does not call PlayerPrefs.Save.
    /// </summary>
    public int opponentsNumber
    {
        get { return _opponentsNumber; }
        set { _opponentsNumber = value;
	        PlayerPrefs.SetInt("QuickRace.OpponentNumber", value);   
        }
    }

    public int lapsNumber
    {
        get { return _lapsNumber; }
        set { _lapsNumber = value;
	        PlayerPrefs.SetInt("QuickRace.LapsNumber", value);	    
        }
    }

    public CarBrand car
    {
        get { return _car; }
        set { _car = value;
	        PlayerPrefs.SetInt("All.Car", (int)value);
        }
    }

    public Track track
    {
        get { return _track; }
        set { _track = value;
	        PlayerPrefs.SetInt("All.Track", (int)value);
        }
    }


	/// <summary>
	/// The key prefix is "TimeTrial.&lt;track name&gt;.&lt;car&gt;", and HasGhost, LoadTopTime and
	/// LoadGhost read its ".time" and ".ghost" suffixes.
	/// </summary>
	public void SaveGhost(float time, string recording) {
		string prefix = "TimeTrial."+TrackScript.getTrackName(track)+"."+car;
	    PlayerPrefs.SetFloat(prefix+".time", time);
	    PlayerPrefs.SetString(prefix+".ghost", recording);
	}

	/// <summary>
	/// Returns the local recording, or the top leaderboard ghost for this track and car when
	/// ofGhost is set. Returns null when the user is not logged in or the fetched data lacks the
	/// recording, name or time. A missing local key gives PlayerPrefs' empty-string default.
	/// </summary>
	public string LoadGhost() {
        Debug.Log("-----Loading ghost");
        String recording = null;
	    if(!ofGhost)
	    {
	        string prefix = "TimeTrial." + TrackScript.getTrackName(track) + "." + car + ".ghost";
	        recording = PlayerPrefs.GetString(prefix);
	    }
	    else
	    {
	        Debug.Log("-----Reading ghost for android");
	        if(ofFacade.isUserLoggedIn())
	        {
                String[] ofData = OpenFeintController.GetGhostAndUserNameForHighestScoreFromLeaderBoardId(track, car);
                if(ofData == null || ofData.Length < 3 || ofData[0]==null || ofData[1]==null || ofData[2]==null)
                {
                    return null;
                }
                recording = ofData[0];
                String name = ofData[1];
                // The fetched time is in milliseconds, so "45230" becomes 45.23 seconds.
                float time = float.Parse(ofData[2]);
                time /= 1000;
                Debug.Log("-----Read ghost from OF. Ghost size:" + recording.Length + ". Ghost name: " + name+", time "+time);
                string prefix = "TimeTrial." + TrackScript.getTrackName(track) + "." + car;
                // Only a positive time replaces the stored online time, but the name is stored in
                // every case.
                if(time > 0)
                {
                    PlayerPrefs.SetFloat(prefix + ".of.time", time);
                }
                PlayerPrefs.SetString(prefix + ".of.name", name);
	        }
	    }
        return recording;
	}
	
	/// <summary>
	/// With ofGhost set, this reports a ghost without checking for one, although LoadGhost may
	/// still return null.
	/// </summary>
	public bool HasGhost() {
	    if(ofGhost) return true;
	    
		string prefix = "TimeTrial."+TrackScript.getTrackName(track)+"."+car;
		return PlayerPrefs.HasKey(prefix+".time") && PlayerPrefs.HasKey(prefix+".ghost");
	}
	/// <summary>
	/// Checks only the local keys, whatever ofGhost is set to.
	/// </summary>
	public bool HasPersonalGhost() {
		string prefix = "TimeTrial."+TrackScript.getTrackName(track)+"."+car;
		return PlayerPrefs.HasKey(prefix+".time") && PlayerPrefs.HasKey(prefix+".ghost");
	}


	/// <summary>
	/// Returns 0 when no time is saved, since PlayerPrefs.GetFloat returns 0 for a missing key.
	/// </summary>
	public float LoadTopTime() {
		string key = "TimeTrial."+TrackScript.getTrackName(track)+"."+car+(ofGhost ? ".of" : string.Empty)+".time";
		return PlayerPrefs.GetFloat(key);
	}

	public float LoadPersonalTopTime () {
		string key = "TimeTrial."+TrackScript.getTrackName(track)+"."+car+".time";
		return PlayerPrefs.GetFloat(key);
	}
	
	public string LoadOFGhostName() {
		string key = "TimeTrial."+TrackScript.getTrackName(track)+"."+car+".of.name";
		return PlayerPrefs.GetString(key);
	}


	/// <summary>
	/// Restarting is blocked in online-ghost races and in tournaments.
	/// </summary>
	public bool CanBeRestarted() {
		return !ofGhost && !(gameMode == GameMode.Tournament);
	}

	public Tournament tournament {
		get { return _tournament; }
		set { _tournament=value;}
	}

	/// <summary>
	/// Saves only when a tournament exists; a null tournament leaves the stored string as it is,
	/// and ResetTournament is what removes it.
	/// </summary>
	public void SaveTournament() {
		if(_tournament != null) {
			PlayerPrefs.SetString("All.Tournament",_tournament.ToString());
			PlayerPrefs.Save();
		}
	}
	
	public void ResetTournament() {
	    PlayerPrefs.DeleteKey("All.Tournament");
	    PlayerPrefs.Save();
		_tournament = null;
	}
	
	/// <summary>
	/// Held only in memory, unlike the settings above, so its value is lost on restart.
	/// </summary>
	public bool finishedTournamentRace {
		get { return _finishedTournamentRace; }
		set { _finishedTournamentRace=value; }	
	}


	public float musicVolume {
		get { return _musicVolume; }
		set {  _musicVolume = value;
	        PlayerPrefs.SetFloat("All.MusicVolume", value);	    
        }
	}
	
	public float fxVolume {
		get { return _fxVolume; }
		set {  _fxVolume = value;
	        PlayerPrefs.SetFloat("All.FXVolume", value);	    
        }	
	}
	
	public Difficulty difficulty {
		get { return _difficulty; }
		set { _difficulty = value;
		    PlayerPrefs.SetInt("All.Difficulty", (int)value);     
		}
	}

	public Achievements achievements {
		get { return _achievements; }
		set { _achievements=value; }
	}

	/// <summary>
	/// Writes the same string that the Achievements constructor parses in Awake.
	/// </summary>
	public void SaveAchievements() {
		if(_achievements!=null) {
		Debug.Log ("Saving achievements structure:" + _achievements.ToString());
			PlayerPrefs.SetString("All.Achievements",_achievements.ToString());
			PlayerPrefs.Save();
		}
	}
	
    /// <summary>
    /// Outside the editor, this initializes the online service if the user is not logged in and the
    /// service is not yet initialized. It then calls GetCurrentOFUserName every 2 seconds, starting
    /// after a 2-second delay.
    /// </summary>
    public void getOFUserName()
    {
        if(!Application.isEditor)
        {
			if(!ofFacade.isUserLoggedIn())
			{
				Debug.Log("!!!!!User was not logged in");
				if(!ofFacade.isInitialized())
				{
					Debug.Log("!!!!!OF was not initialized");
					ofFacade.Init("CarDust", "OPENFEINT_PRODUCT_KEY", "OPENFEINT_PRODUCT_SECRET", "OPENFEINT_APP_ID", 1);
				}
			}
			InvokeRepeating("GetCurrentOFUserName", 2.0f, 2.0f);
        }
    }
	
	/// <summary>
	/// Meant to be invoked repeatedly. It cancels its own repeating invoke once the counter passes
	/// 20, or as soon as the facade is initialized; at that point it approves the service and
	/// stores Feint.Enabled = 1.
	/// </summary>
	public void approveOF()
	{
		Debug.Log("!!!!!User approving feint");
		if(approveCounter > 20)
		{
			CancelInvoke("approveOF");
			approveCounter = 0;
		}
		if(ofFacade.isInitialized())
		{
			ofFacade.userApprovedFeint();
			Debug.Log("!!!!!---User approved feint");
            CancelInvoke("approveOF");
			approveCounter = 0;
			PlayerPrefs.SetInt("Feint.Enabled", 1);
			PlayerPrefs.Save();
			Debug.Log("!!!!!PlayerPrefs saved");
		}
		approveCounter++;
	}

    /// <summary>
    /// Polling stops after the fifth call, when callCounter passes 4, or earlier once a logged-in
    /// user's name is fetched and stored.
    /// </summary>
    public void GetCurrentOFUserName()
    {
		callCounter++;
		if(callCounter > 4)
		{
			CancelInvoke("GetCurrentOFUserName");
			callCounter = 0;
		}
		if (!Application.isEditor && ofFacade.isUserLoggedIn())
		{
			String ofName = ofFacade.GetCurrentUserName();
			Debug.Log("=== OpenFeint: UserName: " + ofName);
			// Round-trips the name through UTF-8 bytes before storing it through userName.
			byte[] bytes = Encoding.UTF8.GetBytes(ofName);
			String utf8Name = Encoding.UTF8.GetString(bytes);
			Debug.Log("=== OpenFeint: Encoded utf8 UserName: " + utf8Name);
			userName = utf8Name;
			CancelInvoke("GetCurrentOFUserName");
		}
    }
}
