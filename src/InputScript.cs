/*
 * Turns touches and keys into per-frame racing input and pause-menu actions for the player's car.
 * SetupSteering must run first: it stores the car, caches the screen rectangles of the HUD buttons
 * and picks a three- or four-entry pause menu. Each Update rebuilds throttle, steering and fire
 * from the current touches and exposes them through GetThrottle, GetSteer and IsFiring. While
 * paused, touches pick menu entries by their height instead. SetupGhostForSave stores the finished
 * race's ghost data, which HandleKeys submits together with achievements.
 */
using UnityEngine;
using System.Text;

public class InputScript : MonoBehaviour {
    /// <summary>
    /// Fractions of the menu texture height: the margin above the first entry, and the part that
    /// holds the entries in the three- and four-entry menus.
    /// </summary>
    private const float MENU_UP_MARGIN = 0.015625f;
    private const float MENU_BUTTON_AREA = 0.6015625f;
    private const float BIG_MENU_BUTTON_AREA = 0.8125f;
			
	[HideInInspector]
	public MainHud mh;
	
	private Rect leftRect, rightRect, downRect, fireRect, pauseRect, reflipRect, inGameRect, bigInGameRect;
	/// <summary>
	/// Press strength for each finger, indexed by fingerId, so fingers with an id above 4 are
	/// ignored. 0 means not touching, 0.1 means the first frame of a touch and 1 means held.
	/// </summary>
	private float[] clickForces = new float[5];
	private float throttle, steering;
	private bool isFireButtonClicked = false;
	private float buttonAreaHeight;
	private float ingameUpperMargin;
	private bool fourButtonMenu;
	private Rect menuRect;
	//setting via setupSteering
	private CarScript playerCs;
	
	private string concOutput;
	private float totalTime;
	
	public void SetupSteering( CarScript cs ) {
		Debug.Log("Steering setup.");
		for ( int i=0; i<clickForces.Length; i++ ) {
			clickForces[i] = 0.0f;
		}
		playerCs = cs;
		leftRect = mh.leftButton.guiTexture.GetScreenRect();
		// Grows the left hit area by half around its old center: a 100x100 rect at (200,50)
		// becomes 150x150 at (175,25), and its center stays at x=250.
		leftRect.Set(leftRect.x - (leftRect.width/4),
			leftRect.y - (leftRect.height/4),
			leftRect.width * 1.5f, leftRect.height * 1.5f);
		rightRect = mh.rightButton.guiTexture.GetScreenRect();
		rightRect.Set(rightRect.x - (rightRect.width/4),
			rightRect.y - (rightRect.height/4),
			rightRect.width * 1.5f, rightRect.height * 1.5f);
		downRect = mh.downButton.guiTexture.GetScreenRect();
		fireRect = mh.fireButton.guiTexture.GetScreenRect();
		pauseRect = mh.pauseButton.guiTexture.GetScreenRect();
		reflipRect = mh.reflipButton.guiTexture.GetScreenRect();
		inGameRect = mh.inGameButton.guiTexture.GetScreenRect();
		bigInGameRect = mh.bigInGameButton.guiTexture.GetScreenRect();
		// A restartable race gets the bigger texture with four entries (resume, restart, main
		// menu, quit). Any other race gets three entries (resume, main menu, quit).
		fourButtonMenu = playerCs.start.currentConfig.CanBeRestarted();
		menuRect = fourButtonMenu ? bigInGameRect : inGameRect;
		buttonAreaHeight = menuRect.height * (fourButtonMenu ? BIG_MENU_BUTTON_AREA : MENU_BUTTON_AREA);
		// The margin always comes from the small menu's height, even when the big menu is shown.
		ingameUpperMargin = inGameRect.height * MENU_UP_MARGIN;
	}
	
	//this is execed after the race finishes
	public void SetupGhostForSave( string ghostOut, float tt ) {
		Debug.Log("----Setting data for saving a ghost. Ghost length "+ghostOut.Length+", total time "+tt);
		concOutput = ghostOut;
		totalTime = tt;
	}
	
	private void ActionResumeRace() {
		playerCs.start.PrepareToResumeRace();
	}
	
	private void ActionRestartRace() {
		playerCs.start.ResumeTimeScale();
		//start level 1 (race)
		Application.LoadLevel(TrackScript.getTrackName(playerCs.start.currentConfig.track));
	}
	
	private void ActionExitToMainMenu() {
		playerCs.start.ResumeTimeScale();
		Application.LoadLevel(0);
	}

	private void ActionQuit() {
		playerCs.start.ResumeTimeScale();
		Application.Quit();
	}
	
	private void Update() {
		HandleKeys();
		// Each frame starts from full throttle, no steering and no firing, so with no button held
		// the car accelerates straight.
		throttle = 1.0f;
		steering = 0.0f;
		isFireButtonClicked = false;
		
		// Each touch sets at most one control. When several fingers set the same value, the later
		// touch in Input.touches overwrites the earlier one.
		foreach ( Touch touch in Input.touches ) {
			if ( touch.fingerId > clickForces.Length - 1) continue;
			if (
				touch.phase == TouchPhase.Ended ||
				touch.phase == TouchPhase.Canceled
			) {
				//touch ended, so set click forces to 0
				clickForces[touch.fingerId] = 0.0f;
			} else {
				//actually update the click force
				if ( clickForces[touch.fingerId] == 0.0f ) {
					clickForces[touch.fingerId] = 0.1f;
				} else {
					clickForces[touch.fingerId] = 1.0f;
				}
				if ( playerCs.start.isPaused ) {
					if ( menuRect.Contains(touch.position ) ) {
						float butNum = fourButtonMenu ? 4.0f : 3.0f;
						// Pixels down from the menu's top edge, since touch y grows upward.
						// Example: a 300 px three-entry area with a 5 px margin makes each entry
						// 100 px tall, so a delta of 120 hits the second entry (105 <= 120 < 205).
						// Touches below the last entry do nothing.
						int touchDelta = (int) (menuRect.yMax - touch.position.y);
						Debug.Log("touchDelta="+touchDelta);
						if ( touchDelta < buttonAreaHeight/butNum + ingameUpperMargin ) {
							Debug.Log("Touch position in 1st button");
							ActionResumeRace();
						} else if ( touchDelta < 2*buttonAreaHeight/butNum + ingameUpperMargin) {
							Debug.Log("Touch position in 2nd button");
							if ( fourButtonMenu ) {
								ActionRestartRace();
							} else {
								ActionExitToMainMenu();
							}
						} else if ( touchDelta < 3*buttonAreaHeight/butNum + ingameUpperMargin) {
							Debug.Log("Touch position in 3rd button");
							if ( fourButtonMenu ) {
								ActionExitToMainMenu();
							} else {
								ActionQuit();
							}
						} else if (
							fourButtonMenu &&
							touchDelta < 4*buttonAreaHeight/butNum + ingameUpperMargin)
						{
							Debug.Log("Touch position in 4th button");
							ActionQuit();
						}
					}
				} else if ( downRect.Contains( touch.position ) ) {
					throttle = -1.0f;
					// Steering is the offset from the button's center divided by its width, from
					// -0.5 at the left edge to 0.5 at the right. A touch 20 px right of center on
					// an 80 px button gives 0.25.
					steering = (touch.position.x - (downRect.x+downRect.width/2))/downRect.width;
				} else if ( leftRect.Contains( touch.position ) ) {
					steering = -1.0f*clickForces[touch.fingerId];
				} else if ( rightRect.Contains( touch.position ) ) {
					steering = 1.0f*clickForces[touch.fingerId];
				} else if ( fireRect.Contains( touch.position ) ) {
					isFireButtonClicked = true;
				} else if (playerCs.start.currentConfig.reflipEnabled &&
					playerCs.start.mh.reflipButton.guiTexture.enabled &&
					reflipRect.Contains( touch.position ) )
				{
					// A reflip is accepted only when the config allows it and the HUD currently
					// shows the reflip button.
					playerCs.iWantReflip = true;
				} else if ( pauseRect.Contains (touch.position ) ) {
					playerCs.start.PauseRace();
				}
			}
		}
	}
	
	public float GetThrottle() {
		return throttle;
	}
	
	public float GetSteer() {
		// With no touch steering, falls back to the Horizontal input axis and keeps that value
		// until the next Update resets it.
		if ( steering == 0.0f ) {
			steering = Input.GetAxis("Horizontal");
		}
		return steering;
	}
	
	public bool IsFiring() {
		return isFireButtonClicked;
	}
	
	private void HandleKeys() {
		if ( playerCs.start.runningOverview && Input.touchCount>1 ) {
			//this is the first opportunity for devices that have accelerometer
			//turned off, devices that have multi-touch enabled, but don't
			//simply record mouse press - the touch count is at least 2 then
			playerCs.start.ReadyForRace();
		}
		if ( Input.GetKeyDown( KeyCode.Menu ) ) {
			if ( playerCs.start.isPaused ) {
				playerCs.start.PrepareToResumeRace();
			} else {
				playerCs.start.PauseRace();
			}
		}
		if ( Input.GetKeyDown( KeyCode.Escape ) ) {
			//resume first if finished while paused
			if ( playerCs.start.isPaused ) {
				playerCs.start.ResumeTimeScale();
			}
			//start menu
			AudioListener.pause = true;
			Application.LoadLevel(0);
		}
		// After the finish, the first touch more than two seconds after raceFinishTime submits the
		// results and loads the main menu.
		if ( playerCs.start.raceFinished &&
			Time.time - playerCs.start.raceFinishTime > CurrentConfig.DELAY_AFTER_FINISH &&
			Input.touchCount > 0
		) {
			// Nothing is submitted in the editor or when no ghost was stored.
			if ( !Application.isEditor && concOutput != null ) {
				Debug.Log("----Submitting ghost to OF");
				// ASCII gives one byte per char, so a buffer of exactly Length bytes holds the
				// whole ghost string.
				byte[] bytearr = new byte[concOutput.Length];
				System.Text.Encoding.ASCII.GetBytes(concOutput.ToCharArray(),0,
					concOutput.Length,bytearr,0);
				OpenFeintController.SubmitScoreWithGhost(
					playerCs.start.currentConfig.track,
					playerCs.start.currentConfig.car, totalTime, bytearr);
			}
			//also submit achievements
			if ( !Application.isEditor ) {
				OpenFeintController.SubmitAchievements(playerCs.start.currentConfig);
			}
			//start main menu
			Application.LoadLevel(0);
		}
	}
}
