/*
 * Prepares the main menu each time it starts or is re-enabled. It resets ghost mode, sets the
 * level music, greys out the tournament in the free build, plays the splash on first launch, and
 * jumps straight to the tournament screens after a tournament race. FadeSplash runs two seconds
 * after the splash appears and makes the menu buttons clickable again.
 */
using UnityEngine;

public class MenuManagement : GenericAction {
	
	public Transform tournamentMenu;
	public Transform tournamentTriumph;
	public Transform freeTournamentTitle;
	
	public Transform tournamentButton;
	public Transform tourTeaserButton;
	
	public Transform splashScreen;
	public Transform[] menuButtons;
	
	private void OnEnable() {
		base.Start();
		
		// OnEnable can run before currentConfig is found, and without it PrepareMainMenu is
		// skipped.
		if (currentConfig != null) {
			PrepareMainMenu();
		}
	}
	
	private void Start() {
		base.Start();
		PrepareMainMenu();
	}
	
	private void FadeSplash() {
		Component[] anims = splashScreen.GetComponentsInChildren(typeof(Animation), true);
		
		for (int i = 0; i < anims.Length; i++) {
			(anims[i] as Animation).animation.Play("Fadeout");
		}
		
		for (int i = 0; i < menuButtons.Length; i++) {
			MeshCollider collider = (menuButtons[i].GetComponent(typeof(MeshCollider)) as MeshCollider);
			collider.enabled = true;
		}
		if (CurrentConfig.BUILD_TYPE == BuildType.Free) {
			// In the free build, the tournament button stays unclickable after the fade.
			tournamentButton.collider.enabled = false;
		}
	}
	
	private void PrepareMainMenu() {
		currentConfig.ofGhost = false;
		(Camera.mainCamera.GetComponent(typeof(LevelMusic)) as LevelMusic).SetupLevelMusic(currentConfig);
		
		if (CurrentConfig.BUILD_TYPE == BuildType.Free) {
			tourTeaserButton.gameObject.active = true;
			tournamentButton.renderer.material.color = Color.gray;		
			tournamentButton.collider.enabled = false;
		} else {
			tourTeaserButton.gameObject.active = false;
		}
		
		if (currentConfig.gameJustStarted) {
			// Buttons are unclickable during the splash, and the flag is cleared so later visits
			// skip the splash.
			for (int i = 0; i < menuButtons.Length; i++) {
				MeshCollider collider = (menuButtons[i].GetComponent(typeof(MeshCollider)) as MeshCollider);
				collider.enabled = false;
			}
			currentConfig.gameJustStarted = false;
			splashScreen.gameObject.active = true;
			Invoke("FadeSplash", 2);
		} else {
			// On later visits, the splash's renderers are hidden instead.
			Component[] mrs = splashScreen.GetComponentsInChildren(typeof(MeshRenderer), true);
			for (int i = 0; i < mrs.Length; i++) {
				(mrs[i] as MeshRenderer).renderer.enabled = false;
			}
		}
		
		if (currentConfig.gameMode == GameMode.Tournament && currentConfig.finishedTournamentRace) {
			// Cleared first so the jump happens only once per finished race.
			currentConfig.finishedTournamentRace = false;
			Debug.Log("Menu: going back from a Tournament race - switching to Tournament screen right away.");
			if (currentConfig.tournament.PlayerWon()) {
				tournamentTriumph.gameObject.SetActiveRecursively(true);
			} else {
				tournamentMenu.gameObject.SetActiveRecursively(true);
			}
			freeTournamentTitle.gameObject.SetActiveRecursively(true);
			
			// Deactivates this menu once the tournament screen is open.
			gameObject.SetActiveRecursively(false);
		}
		
		if (CurrentConfig.BUILD_TYPE == BuildType.Free)
			AdvertiseController.ShowAd();
	}
}
