/*
 * Fills the tournament screen from currentConfig.tournament. It shows a heading chosen by phase,
 * numbered driver names with a parallel points column in standing order, and a bottom line saying
 * whether the player won, finished or qualified, and which track comes next. The text meshes are
 * found by scene-wide name, so they must exist in the loaded scene. With no saved tournament, only
 * the label is shown.
 */
using UnityEngine;

public class CurrentTournamentDisplay : GenericAction {

	private TextMesh tourDisplay;
	private TextMesh tourPointsDisplay;
	private TextMesh tourLabelDisplay;
	
	private TextMesh tourBottomLine;
	private TextMesh nextPhaseName;
	
	private void Start() {
		
		base.Start();
		tourDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
		
		tourPointsDisplay = GameObject.Find("TournamentStandingPointsDisplay").GetComponent(typeof(TextMesh)) as TextMesh;
		tourLabelDisplay = GameObject.Find("TournamentLabelDisplay").GetComponent(typeof(TextMesh)) as TextMesh;
		
		tourBottomLine = GameObject.Find("TournamentBottomLine").GetComponent(typeof(TextMesh)) as TextMesh;
		nextPhaseName = GameObject.Find("TournamentNextPhaseName").GetComponent(typeof(TextMesh)) as TextMesh;
		
		// Hidden by default; only the phase 0 case and the qualified case show it.
		nextPhaseName.renderer.enabled = false;
		
		if (currentConfig.tournament == null) {
			tourLabelDisplay.text = "No tournament saved.";
			tourBottomLine.renderer.enabled = false;
			tourPointsDisplay.renderer.enabled = false;
			tourDisplay.renderer.enabled = false;
		} else {
			Tournament tour = currentConfig.tournament;
			string drivers = string.Empty;
			string points = string.Empty;
			
			// Driver indices in rank order, used to index both drivers and results.
			int[] standing = tour.DriverStanding();

			// Phase 0 is checked first. Middle phases build the heading from the count, so phase 2
			// gives "Standing after 2 races:" and phase 1 gives "race".
			if (tour.phase == 0)
				tourLabelDisplay.text = "Tournament contenders:\n";
			else if (tour.phase == Tournament.PHASES)
				tourLabelDisplay.text = "Final standing:\n";
			else if (tour.phase == Tournament.PHASES - 1)
				tourLabelDisplay.text = "Standing before the Great Final:\n";
			else
				tourLabelDisplay.text = "Standing after "+(tour.phase)+" race"+(tour.phase > 1 ? "s" : string.Empty)+":\n";
			
			int num = 0;
			foreach (int idx in standing) {
				string name = tour.drivers[idx].name;
				// Names longer than 20 characters are cut to their first 20.
				drivers +=(++num) + ". " + (name.Length > 20 ? name.Substring(0,20) : name) + "\n";
				points += tour.results[idx].points + "\n";
			}
			
			// Winning is tested before phase == PHASES, so a winner gets the victory line rather
			// than the finished line.
			if (tour.PlayerWon()) {
				tourBottomLine.text = "You have won the Tournament!";
			} else if (tour.phase == Tournament.PHASES) {
				tourBottomLine.text = "The Tournament is finished.";
			} else if (tour.phase == 0) {
				tourBottomLine.text = "The first phase is:";
				nextPhaseName.text = "Dockyard";
				nextPhaseName.renderer.enabled = true;
			} else {
				tourBottomLine.text = "You have"+(tour.PlayerQualified() ? " " : " not ")+"qualified\nto the next phase";
				if (tour.PlayerQualified()) {
					tourBottomLine.text += ":";
					// Uses the same phase index that LoadingAction uses to choose the track to
					// load.
					nextPhaseName.text = Tournament.TOUR_TRACKS[tour.phase].ToString();
					nextPhaseName.renderer.enabled = true;
				} else {
					tourBottomLine.text += ".";
				}
			}
			
			tourDisplay.text = drivers;
			tourPointsDisplay.text = points;
			
			// Text wider than 10 units is squeezed horizontally, so a width of 12.5 scales x by
			// 0.8.
			if (tourDisplay.renderer.bounds.size.x > 10f) {
				tourDisplay.transform.localScale = Vector3.Scale(tourDisplay.transform.localScale, new Vector3(10f/tourDisplay.renderer.bounds.size.x, 1, 1));
			}
		}
	}
}
