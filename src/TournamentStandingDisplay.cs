/*
 * Builds the tournament standings text once, in Start. A header line depends on the phase and on
 * whether the player won. Each driver is listed by rank in one TextMesh, with the matching points
 * in a second TextMesh found by name. A qualification note is added between phases. If the menu
 * loads right after a tournament race, Start also turns the main camera so the standings screen
 * shows first.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TournamentStandingDisplay : GenericAction
{
    private TextMesh tourDisplay;
    private TextMesh tourPointsDisplay;

    void Start()
    {
        base.Start();
        tourDisplay = transform.GetComponent(typeof(TextMesh)) as TextMesh;
        // Needs an object named TournamentStandingPointsDisplay with a TextMesh in the scene.
        tourPointsDisplay = (GameObject.Find("TournamentStandingPointsDisplay").GetComponent(typeof(TextMesh)) as TextMesh);

        if (currentConfig.gameMode == GameMode.Tournament && currentConfig.finishedTournamentRace)
        {
            // The flag is cleared first, so the camera is turned only once per finished race.
            currentConfig.finishedTournamentRace = false;
            Debug.Log("Menu: going back from a Tournament race - switching to Tournament screen right away.");
            // Turns the main camera -90 degrees about the x axis to bring the tournament screen
            // into view.
            Camera.mainCamera.transform.Rotate(Vector3.right, -90.0f);
        }
        if (currentConfig.tournament == null)
        {
            tourDisplay.text = "No tournament saved.";
        }
        else
        {
            Tournament tournament = currentConfig.tournament;
            string display;
            string pointsDisplay = string.Empty;

            /* Sort drivers based on their results */
            int[] driverIndices = tournament.DriverStanding();

            /* Display table head */
            if (tournament.phase == 0)
            {
                display = "Tournament contenders:\n";
            }
            else
            {
                if (tournament.PlayerWon())
                {
                    display = "You have won the Tournament!!! Final standing:\n";
                }
                else if (tournament.phase == Tournament.PHASES)
                {
                    display = "The Tournament is finished! Final standing:\n";
                }
                else
                {
                    // Plural only past one race, for example "after 1 race:" and "after 2 races:".
                    display = "The Tournament standing after " + tournament.phase + " race" + (tournament.phase > 1 ? "s" : string.Empty) + ":\n";
                }
            }

            /* Display drivers and their results */
            int i = 0;
            // driverIndices gives the ranking order; the same index selects the driver's name and
            // result, so the two TextMeshes line up row by row.
            foreach (int driver in driverIndices)
            {
                display += "\t" + ++i + ".\t\t" + tournament.drivers[driver].name + "\n";
                pointsDisplay += tournament.results[driver].points + "\n";
            }

            /* Display whether the player qualified */
            if (tournament.phase > 0 && tournament.phase < Tournament.PHASES)
            {
                // Shown only between phases, not before the first race or after the last.
                display += "You have" + (tournament.PlayerQualified() ? " " : " not ") + "qualified to the next phase.\n";
            }

            tourDisplay.text = display;
            tourPointsDisplay.text = pointsDisplay;
        }
    }
}
