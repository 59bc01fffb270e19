/*
 * Drives a racing game's on-screen HUD: Awake finds named GUIText children, picks fonts by screen
 * width, places value texts beside their labels and sizes the touch buttons in pixels. SetupHud
 * stores the config and hides the timers, ranking and powerup widgets. The race flow then calls
 * CountDown, the Update methods, the ranking setters and the powerup methods. ToggleIngameMenu,
 * ToggleTimers(true), UpdateLap and the ranking setters read currentConfig, so SetupHud must run
 * before them. The ranking methods build column text in parallel GUITexts whose lines line up row
 * by row.
 */
using UnityEngine;

public class MainHud : MonoBehaviour {
	private GUIText standing, delta, countdown, lap, ghost;
	[HideInInspector] public GUIText timer;
	private GUIText standingLabel, lapLabel, countdownLabel;
	private CurrentConfig currentConfig;
	private GUIText rankingTop, rankingTime, rankingPos, rankingPts, rankingBottom;
	private GUIText powerupCollection;
	/// <summary>
	/// Share of the screen width a ranking name may take before it is cut, smaller under 320 px.
	/// Screen.width is read once, when the component is created.
	/// </summary>
	private float TOUR_NAMES_SPACE = (Screen.width<320 ? 0.4f : 0.45f);
	private float QRTT_NAMES_SPACE = (Screen.width<320 ? 0.5f : 0.55f);
	public GameObject leftButton, rightButton, downButton, fireButton, pauseButton, reflipButton;
	public GameObject inGameButton, bigInGameButton;
	public GameObject rankingSection, steeringSection, timersSection;
	public Texture elbowsIcon, switcherIcon, jetIcon, timeWarpIcon;

	public Font regularFont, smallFont, smallTimerFont;
	
	
	/// <summary>
	/// Pixels kept free under the lowest row of buttons.
	/// </summary>
	private static int BOTTOM_MARGIN = 60;
	private static int COUNTDOWN=3;
	/// <summary>
	/// Starts at 3, so the first CountDown call shows "2" and the third shows "GO!".
	/// </summary>
	private int currentCountdown = COUNTDOWN;
	
	/// <summary>
	/// The steering layout needs five of these in width; Awake shrinks the buttons when the screen
	/// is narrower.
	/// </summary>
	public static int buttonSize = 128;

	/// <summary>
	/// The two colours differ only in alpha: a dim fire button for a held powerup, a stronger one
	/// while it is active.
	/// </summary>
	private static Color powerupInactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.2f);
	private static Color powerupActiveColor = new Color(0.5f, 0.5f, 0.5f, 0.7f);

	private GUIStyle guiStyle, rankingGuiStyle;
	
	/// <summary>
	/// Checked in SetupHud to hide the core HUD and the minimap camera.
	/// </summary>
	public static bool NO_HUD = false;
	
	void Awake () {
		// Inactive children are included so hidden texts are found too. Matching is by GameObject
		// name, and the class uses these fields without null checks, so every one of these
		// children must exist.
		Component[] components = transform.GetComponentsInChildren(typeof(GUIText), true);
		for(int i = 0;i<components.Length;i++){
			switch(components[i].name){
				case "CountdownText":
					countdown = components[i].guiText;
					break;
				case "CountdownLabelText":
					countdownLabel = components[i].guiText;
					break;
				case "StandingText":
					standing = components[i].guiText;
					break;
				case "StandingLabelText":
					standingLabel = components[i].guiText;
					break;
				case "LapText":
					lap = components[i].guiText;
					break;
				case "LapLabelText":
					lapLabel = components[i].guiText;
					break;
				case "TimerText":
					timer = components[i].guiText;
					break;
				case "DeltaText":
					delta = components[i].guiText;
					break;
				case "GhostText":
					ghost = components[i].guiText;
					break;
				case "RankingTopText":
					rankingTop = components[i].guiText;
					break;
				case "RankingPosText":
					rankingPos = components[i].guiText;
					break;
				case "RankingTimeText":
					rankingTime = components[i].guiText;
					break;
				case "RankingPtsText":
					rankingPts = components[i].guiText;
					break;
				case "RankingBottomText":
					rankingBottom = components[i].guiText;
					break;
				case "PowerupCollectionText":
					powerupCollection = components[i].guiText;
					break;
				default:
					break;
			}
		}
		// Turns off Unity's GUILayout pass for this behaviour.
		useGUILayout = false;

			Debug.Log("SCREEN WIDTH: "+Screen.width+" HEIGTH: "+Screen.height);

		// Screens under 480 px get small fonts, and under 320 px the timer also drops to
		// smallFont. rankingGuiStyle copies rankingPos's size and style so CalcSize measures names
		// as they will be drawn.
		if(Screen.width<480){
			rankingPos.font = rankingBottom.font = rankingTop.font = rankingTime.font = rankingPts.font = standingLabel.font = lapLabel.font
				= lap.font = standing.font = smallFont;
			timer.font = smallTimerFont;
			if(Screen.width<320){
				timer.font = smallFont;
			}
			rankingGuiStyle = new GUIStyle();
			rankingGuiStyle.font = smallFont;
			rankingGuiStyle.fontSize = rankingPos.fontSize;
			rankingGuiStyle.fontStyle = rankingPos.fontStyle;
		}
		// Built after the font swap, so label widths are measured with the font actually shown.
		guiStyle = new GUIStyle();
		guiStyle.font =lapLabel.font;
		guiStyle.fontSize = lapLabel.fontSize;
		guiStyle.fontStyle = lapLabel.fontStyle;
		// On wider screens ranking names are measured with the same style as the labels.
		if(Screen.width>=480){
			rankingGuiStyle = guiStyle;
		}
		//position lap text next to label:

		//Calculate label width
		//UI has to be re-positioned accordingly
		Vector3 lapLabelPosition = Camera.main.ViewportToScreenPoint(lapLabel.transform.position);
		// GUIText positions are viewport coordinates, so they are converted to pixels, offset, and
		// converted back. The value text is placed 1.5 label widths right of the label's x, e.g.
		// label at x 100, 40 px wide, gives value at x 160.
		Vector2 lapLabelSize = guiStyle.CalcSize(new GUIContent(lapLabel.text));
		Vector3 v = new Vector3(lapLabelPosition.x + lapLabelSize.x * 1.5f, lapLabelPosition.y, lapLabelPosition.z);
		lap.transform.position = Camera.main.ScreenToViewportPoint(v);

		//position standing text next to label:
		Vector3 standingLabelPosition = Camera.main.ViewportToScreenPoint(standingLabel.transform.position);
		Vector2 standingLabelSize = guiStyle.CalcSize(new GUIContent(standingLabel.text));
		v = new Vector3(standingLabelPosition.x + standingLabelSize.x * 1.5f, standingLabelPosition.y, standingLabelPosition.z);
		standing.transform.position = Camera.main.ScreenToViewportPoint(v);

		//position delta text below the standing label:
		Vector3 timerPosition = Camera.main.ViewportToScreenPoint(timer.transform.position);
		// Delta goes at the timer's x, one label height below the standing label; screen y grows
		// upward.
		v = new Vector3(timerPosition.x, standingLabelPosition.y-standingLabelSize.y, timerPosition.z);
		delta.transform.position = Camera.main.ScreenToViewportPoint(v);


		
		
		//position buttons for varying screen sizes:
		
		int steeringWidth = buttonSize * 4 + buttonSize;
		int btnSize = buttonSize;
		if(Screen.width<steeringWidth){
			btnSize = Screen.width / 5;
			Debug.Log("HUD: screen width too small, scaling steering buttons down from "+buttonSize+" to "+btnSize);
		}
		int margin = btnSize / 4;
		// pixelInset is relative to each GUITexture's position, so negative x extends left from
		// it. With btnSize 96: left and right sit at y 84, fire and reflip one row up at y
		// 60+48+96 = 204, and right/fire start at x −120.
		leftButton.guiTexture.pixelInset = new Rect(margin,BOTTOM_MARGIN+margin,btnSize,btnSize);
		downButton.guiTexture.pixelInset = new Rect(-btnSize,BOTTOM_MARGIN+margin,btnSize*2,btnSize);
		rightButton.guiTexture.pixelInset = new Rect(-margin-btnSize,BOTTOM_MARGIN+margin,btnSize,btnSize);
		fireButton.guiTexture.pixelInset = new Rect(-margin-btnSize,BOTTOM_MARGIN+margin*2+btnSize,btnSize,btnSize);
		reflipButton.guiTexture.pixelInset = new Rect(margin,BOTTOM_MARGIN+margin*2+btnSize,btnSize,btnSize);
		inGameButton.guiTexture.pixelInset = new Rect(-btnSize*2,btnSize,btnSize*4,btnSize*4);
		bigInGameButton.guiTexture.pixelInset = new Rect(-btnSize*2,btnSize,btnSize*4,btnSize*4);
		// Pause sits at the lap label's x, one button height below the delta line.
		pauseButton.guiTexture.pixelInset = new Rect(lapLabelPosition.x,standingLabelPosition.y-standingLabelSize.y-btnSize,btnSize,btnSize);
	}
	
	public void SetupHud(CurrentConfig cC){
		currentConfig = cC;
		fireButton.guiTexture.enabled = false;
		reflipButton.guiTexture.enabled = false;
		// Reflip is allowed only on Easy outside TimeTrial. The result is written back into the
		// config, and the button object is deactivated outright when it is off.
		currentConfig.reflipEnabled = ((currentConfig.difficulty == Difficulty.Easy && currentConfig.gameMode != GameMode.TimeTrial));
		if(!currentConfig.reflipEnabled) reflipButton.active = false;
		
		rankingTop.text = string.Empty;
		rankingTime.text = string.Empty;
		rankingPos.text = string.Empty;
		rankingPts.text = string.Empty;
		rankingBottom.text = string.Empty;
		powerupCollection.enabled = false;
		inGameButton.guiTexture.enabled = false;
		bigInGameButton.guiTexture.enabled = false;
		// Timers stay hidden until CountDown reaches "GO!".
		ToggleTimers(false);
		if(NO_HUD){
			ToggleHudOff();
			// Looked up by name, so a "MinimapCamera" object must exist whenever NO_HUD is set.
			GameObject.Find("MinimapCamera").camera.enabled = false;
		}
	}
	
	/// <summary>
	/// Ghost, countdown label, ranking and powerup texts are left as they are.
	/// </summary>
	public void ToggleHudOff(){
		standing.enabled = false;
		delta.enabled = false;
		countdown.enabled = false;
		lap.enabled = false;
		timer.enabled = false;
		standingLabel.enabled = false;
		lapLabel.enabled = false;
		leftButton.guiTexture.enabled = false;
		rightButton.guiTexture.enabled = false;
		downButton.guiTexture.enabled = false;
		fireButton.guiTexture.enabled = false;
		pauseButton.guiTexture.enabled = false;
		reflipButton.guiTexture.enabled = false;
	}
	
	/// <summary>
	/// Restartable configs use the big menu button, others the small one. Pause and the steering
	/// section are hidden while either is shown.
	/// </summary>
	public void ToggleIngameMenu(bool show){
		if(currentConfig.CanBeRestarted()){
			bigInGameButton.guiTexture.enabled = show;
		}
		else{
			inGameButton.guiTexture.enabled = show;
		}
		pauseButton.guiTexture.enabled = !show;
		steeringSection.SetActiveRecursively(!show);
	}
	
	public void ToggleTimers(bool show){
		// Every GUIText under timersSection is switched first; the mode-specific lines below then
		// override some of them.
		Component[] components = timersSection.GetComponentsInChildren(typeof(GUIText), true);
		for(int i = 0;i<components.Length;i++){
			components[i].guiText.enabled = show;
		}
		if(show){
			// Races reset the lap display to 1. TimeTrial hides standing, lap and delta and shows
			// only the ghost text.
			if(currentConfig.gameMode != GameMode.TimeTrial){
				UpdateLap(1);
			}
			else{
				standingLabel.enabled = false;
				standing.enabled = false;
				lapLabel.enabled = false;
				lap.enabled = false;
				delta.enabled = false;
				ghost.enabled = true;
			}
		}
	}
	
	public void UpdateDelta(float seconds){
		// Zero gets "-". "{00}" is plain index 0, so minutes are not padded: −75.5 s gives
		// "-1:15.50".
		float s = Mathf.Abs(seconds);
		delta.text = (seconds>0?"+":"-")+string.Format("{00}:{1:00.00}", (int)s/60, s%60);
	}
	
	public void UpdateGhost(bool hasGhost, float ghostRecord){
		if(hasGhost){
			// Same m:ss.ss layout as the delta, e.g. 125.3 gives "2:05.30".
			ghost.text = string.Format("Ghost time:\n{00}:{1:00.00}", (int)ghostRecord/60, ghostRecord%60);
		}
		else{
			ghost.text = "No ghost\nrecorded.";
		}
	}
	
	public void UpdateStanding(string text){
		standing.text = text;
	}
	
	public void UpdateLap(int lapNo){
		// Tournament races read the lap total from Tournament.LAPS_NO, others from the config,
		// giving e.g. "2/3".
		if(currentConfig.gameMode == GameMode.Tournament){
			lap.text = lapNo.ToString()+"/"+Tournament.LAPS_NO;
		}
		else{
			lap.text = lapNo.ToString()+"/"+currentConfig.lapsNumber;
		}
	}
	
	public void CountDown(){
		currentCountdown--;
		if(currentCountdown>0){
			countdown.text = currentCountdown.ToString();
		}
		else{
			countdownLabel.enabled = false;
			countdown.text = "GO!";
			ToggleTimers(true);
			// Destroys only the GUIText component one second later, leaving "GO!" visible until
			// then.
			Destroy(countdown, 1.0f);
		}
	}
	
	/// <summary>
	/// Builds three columns as newline-joined text: names in rankingPos, times in rankingTime,
	/// points in rankingPts. Both columns start with one header line, so row i lines up. times, and
	/// points in Tournament mode, need at least names.Length entries. Outside Tournament rankingPts
	/// keeps the empty text set by SetupHud.
	/// </summary>
	public void SetRaceRanking(string header, string[] names, float[] times, int[] points, string bottom){
		rankingTop.text = header;
		rankingBottom.text = bottom;
		rankingTime.text = "Time";
		rankingPos.text = "Driver\n";
		float namesSpace = Screen.width*QRTT_NAMES_SPACE;
		if(currentConfig.gameMode == GameMode.Tournament){
			rankingPts.text = "Pts";
			namesSpace = Screen.width*TOUR_NAMES_SPACE;
		}
		for(int i = 0; i<names.Length;i++){
			string name = (i+1)+". "+names[i];
			ConcatRankingName(name, namesSpace);
			rankingTime.text += "\n" + string.Format("{00}:{1:00.00}", (int)times[i]/60, times[i]%60);
			if(currentConfig.gameMode == GameMode.Tournament){
				rankingPts.text += "\n"+points[i];
			}
		}
		// The tap hint appears only after the finish delay.
		Invoke("ConcatTapHint", CurrentConfig.DELAY_AFTER_FINISH);
	}
	
	/// <summary>
	/// Rows are ordered by time. The personal best and the ghost record go above the player when
	/// their time is less than or equal to the player's, else below, so ties list the record first.
	/// </summary>
	public void SetTrialRanking(string header, string name, float time, string bottom){
		rankingTop.text = header;
		rankingBottom.text = bottom;
		rankingPos.text = "Driver\n";
		rankingTime.text = "Time\n";
		float namesSpace = Screen.width*QRTT_NAMES_SPACE;
		if(currentConfig.HasPersonalGhost() && currentConfig.LoadPersonalTopTime()<=time){
			ConcatPersonalBest(namesSpace);
		}
		if(currentConfig.ofGhost && currentConfig.LoadTopTime()<=time){
			ConcatOFBest(namesSpace);
		}
		ConcatRankingName(name, namesSpace);
		rankingTime.text += string.Format("{00}:{1:00.00}\n", (int)time/60, time%60);
		if(currentConfig.HasPersonalGhost() && currentConfig.LoadPersonalTopTime()>time){
			ConcatPersonalBest(namesSpace);
		}
		if(currentConfig.ofGhost && currentConfig.LoadTopTime()>time){
			ConcatOFBest(namesSpace);
		}
		Invoke("ConcatTapHint", CurrentConfig.DELAY_AFTER_FINISH);
	}
	
	private void ConcatPersonalBest(float space){
		float t = currentConfig.LoadPersonalTopTime();
		ConcatRankingName("Personal best", space);
		rankingTime.text += string.Format("{00}:{1:00.00}\n", (int)t/60, t%60);
	}
	
	private void ConcatOFBest(float space){
		float t = currentConfig.LoadTopTime();
		ConcatRankingName(currentConfig.LoadOFGhostName(), space);
		rankingTime.text += string.Format("{00}:{1:00.00}\n", (int)t/60, t%60);
	}
	
	/// <summary>
	/// Truncation is proportional to measured width. A name measuring 300 px in a 200 px space
	/// keeps its first two thirds of characters.
	/// </summary>
	private void ConcatRankingName(string name, float space){
		Vector2 size = rankingGuiStyle.CalcSize(new GUIContent(name));
		if(size.x>space){
			name = name.Substring(0, (int)(name.Length*(space/size.x)));
		}
		rankingPos.text += name+"\n";
	}
	
	private void ConcatTapHint(){
		rankingBottom.text += "[Tap to continue]";
	}
	
	/// <summary>
	/// Any type not listed, including TimeWarp, gets the TimeWarp icon. The button starts dim;
	/// PowerupState brightens it and PowerupSpent hides it.
	/// </summary>
	public void PowerupCollected(PowerupType pType){
		switch(pType){
			case PowerupType.Elbows:
				fireButton.guiTexture.texture = elbowsIcon;
				break;
			case PowerupType.Switcher:
				fireButton.guiTexture.texture = switcherIcon;
				break;
			case PowerupType.Jet:
				fireButton.guiTexture.texture = jetIcon;
				break;
			default:
				fireButton.guiTexture.texture = timeWarpIcon;
				break;
		}
		fireButton.guiTexture.color = powerupInactiveColor;
		fireButton.guiTexture.enabled = true;
	}
	
	/// <summary>
	/// Shares the powerupCollection text with the replace messages.
	/// </summary>
	public void GetReadyForResume(bool ready){
		if(ready){
			powerupCollection.text = "Get ready!";
			powerupCollection.enabled = true;
		}
		else{
			powerupCollection.enabled = false;
		}
	}
	
	public void PowerupCantReplace(PowerupType pType){
		powerupCollection.text = "Can't replace "+pType;
		powerupCollection.enabled = true;
		// The message hides itself after 2.5 s via PowerupCantReplaceRemove; TimewarpReplaced uses
		// the same timer.
		Invoke("PowerupCantReplaceRemove", 2.5f);
	}
	
	public void TimewarpReplaced(PowerupType pType){
		powerupCollection.text = "TimeWarp replaced with "+pType;
		powerupCollection.enabled = true;
		Invoke("PowerupCantReplaceRemove", 2.5f);
	}
	
	private void PowerupCantReplaceRemove(){
		powerupCollection.enabled = false;
	}
	
	public void PowerupState(bool isActive){
		fireButton.guiTexture.color = (isActive)?powerupActiveColor:powerupInactiveColor;
	}
	
	public void  PowerupSpent() {
		fireButton.guiTexture.enabled = false;
	}
}
