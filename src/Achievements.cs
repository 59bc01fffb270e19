/*
 * Tracks the player's achievement progress and the per-race facts needed to decide unlocks. The
 * constructor builds empty tables and, given a saved string, refills them from the '#'-separated
 * format that ToString writes, so the two must change together. InitRaceSettings must run before
 * each race: it stores the CurrentConfig that unlock and FinishedRace use for settings and saving,
 * and it resets the per-race flags. RecordStanding, ElbowedCar, SwitchedCar and Jetted update
 * those flags during the race. FinishedRace then reads the flags and the race result, updates the
 * lasting counters and tables, unlocks what qualifies and saves.
 */
using System;
using UnityEngine;

public class Achievements
{
 
    /// <summary>
    /// The thresholds must be exceeded, not just reached: with TOURPOINTS_SMALL at 100, a total of
    /// 100 unlocks nothing and 101 does.
    /// </summary>
    public static int TOURPOINTS_SMALL = 100;
    public static int TOURPOINTS_BIG = 500;
    public static int MILEAGE_LAPS_SMALL = 50;
    public static int MILEAGE_LAPS_BIG = 300;

	/// <summary>
	/// Both arrays are indexed by (int)Achievement. unlock sets only the newAchievements flag,
	/// never this one, and isUnlocked treats a flag in either array as unlocked.
	/// </summary>
	public bool[] unlockedAchievements;
	public bool[] newAchievements;
    private int achievementNo = Enum.GetValues(typeof(Achievement)).Length;
    private int trackNo = Enum.GetValues(typeof(Track)).Length;
    private int carBrandNo = Enum.GetValues(typeof(CarBrand)).Length;

    /// <summary>
    /// Holds one entry per track with the best finish as a 1-based place (rank + 1). The value 6
    /// means no recorded finish, and only races against MAX_OPP_NUMBER opponents update it.
    /// </summary>
    public int[] bestTrackRank;

    /// <summary>
    /// Indexed by (int)CarBrand - 1, as is the second dimension of wonQRWithCar and madeTTWithCar,
    /// so car brand values are taken to start at 1.
    /// </summary>
    public bool[] wonTourWithCar;

    public int tourPoints;

    public int mileageLaps;

    /// <summary>
    /// Indexed [track, car - 1]. An entry is set when the player wins a non-time-trial race with
    /// that car on that track.
    /// </summary>
    public bool[,] wonQRWithCar;

    /// <summary>
    /// Uses the same layout and is set whenever a time trial with that car on that track is
    /// finished.
    /// </summary>
    public bool[,] madeTTWithCar;

    /// <summary>
    /// Persisted across sessions because a tournament spans several races; the tournament branch of
    /// FinishedRace updates it.
    /// </summary>
    public bool tourMinimalist;

    /// <summary>
    /// Per-race state reset by InitRaceSettings. Starting at Int32.MaxValue means the first
    /// RecordStanding call can never count as being passed.
    /// </summary>
    private int lastStanding = Int32.MaxValue;
    private bool neverPassed = true;

    /// <summary>
    /// Public so InitRaceSettings can set it through cc.achievements. RecordStanding clears it as
    /// soon as the player is below first place.
    /// </summary>
    public bool alwaysFirstPos;
    /// <summary>
    /// Holds the cars the player switched with or elbowed this race, filled from index 0 without
    /// gaps. A non-null slot 0 means at least one such event happened.
    /// </summary>
    private Transform[] switchedCars;
    private Transform[] elbowedCars;
    private bool jetted = false;
    private bool wasLastOnce = false;

    /// <summary>
    /// This class never sets these two to true; FinishedRace only reads them, and InitRaceSettings
    /// resets them.
    /// </summary>
    public bool hitObstacle = false;
    public bool hitOpponent = false;
    public bool goForward = false;
    /// <summary>
    /// Set once, on a tournament win while win_tournament is still locked.
    /// </summary>
    public bool firstTourTriumph = false;


    private CurrentConfig currentConfig;

    /// <summary>
    /// Loads from a string produced by ToString, or starts empty when the string is null or empty.
    /// Parsing follows the format strictly: a missing section or a string that is too short throws,
    /// so the saved string must match the current enum sizes.
    /// </summary>
    public Achievements(string a)
    {
        
        unlockedAchievements = new bool[achievementNo];
        newAchievements = new bool[achievementNo];
        for (int i = 0; i < achievementNo; i++)
        {
            unlockedAchievements[i] = false;
            newAchievements[i] = false;
        }

        
        // 6 marks "no finish yet". A real place replaces it only if the place is lower.
        bestTrackRank = new int[trackNo];
        for (int i = 0; i < trackNo; i++)
        {
            bestTrackRank[i] = 6;
        }

        wonTourWithCar = new bool[carBrandNo];
        for (int i = 0; i < carBrandNo; i++)
        {
            wonTourWithCar[i] = false;
        }

        wonQRWithCar = new bool[trackNo, carBrandNo];
        for (int i = 0; i < trackNo; i++)
        {
            for (int j = 0; j < carBrandNo; j++)
            {
                wonQRWithCar[i, j] = false;
            }
        }

        madeTTWithCar = new bool[trackNo, carBrandNo];
        for (int i = 0; i < trackNo; i++)
        {
            for (int j = 0; j < carBrandNo; j++)
            {
                madeTTWithCar[i, j] = false;
            }
        }

        mileageLaps = 0;
        tourPoints = 0;
        tourMinimalist = false;
        Debug.Log("Achievements state " + a);
        // After splitting on '#', the sections by index are: 0 unlocked flags, 1 new flags, 2 best
        // ranks joined by '$', 3 tournament wins per car, 4 tour points, 5 mileage laps, 6
        // quick-race wins, 7 time-trial completions, 8 minimalist flag. Each flag is a single 'T'
        // or 'F' character.
        if (a != null && a != String.Empty)
        {
            // loading from PlayerPrefs
            string[] b = a.Split(new[] { '#' });
            for (int i = 0; i < achievementNo; i++)
            {
                unlockedAchievements[i] = b[0][i] == 'T';
                newAchievements[i] = b[1][i] == 'T';
            }
            string[] b2 = b[2].Split(new[] { '$' });
            for (int i = 0; i < trackNo; i++)
            {
                bestTrackRank[i] = Int32.Parse(b2[i]);
            }

            for (int i = 0; i < carBrandNo; i++)
            {
                wonTourWithCar[i] = (b[3][i] == 'T');
            }

            tourPoints = Int32.Parse(b[4]);
            mileageLaps = Int32.Parse(b[5]);

            for (int i = 0; i < trackNo; i++)
            {
                for (int j = 0; j < carBrandNo; j++)
                {
                    // The grids are stored row by row, with track i and car j at position i *
                    // carBrandNo + j. With 6 cars, track 2 and car index 1 sit at character 13.
                    wonQRWithCar[i, j] = (b[6][i * carBrandNo + j] == 'T');
                }
            }
            for (int i = 0; i < trackNo; i++)
            {
                for (int j = 0; j < carBrandNo; j++)
                {
                    madeTTWithCar[i, j] = (b[7][i * carBrandNo + j] == 'T');
                }
            }
            tourMinimalist = b[8] == "T";
            Debug.Log("[ACHVS]: loaded achievements from: [" + a + "]");
        }
    }
    /// <summary>
    /// Designer reference times in seconds, indexed [track, car - 1]. Finishing a time trial
    /// strictly under an entry unlocks that track-and-car's beat_designer achievement.
    /// </summary>
    public static float[,] TRIAL_DESIGNER_TIMES = new float[,]
	{ { 49.06f, 47.22f, 49.54f, 47.20f, 47.68f, 46.16f }, 
	{ 28.86f, 26.82f, 29.28f, 28.36f, 27.72f, 26.76f }, 
	{ 39.45f, 38.13f, 41.18f, 38.91f, 39.07f, 36.38f }, 
	{ 29.62f, 27.83f, 29.55f, 28.11f, 27.58f, 27.52f }, 
	{ 38.58f, 36.70f, 39.96f, 36.88f, 35.60f, 35.42f }, 
	{ 52.08f, 49.22f, 53.52f, 49.48f, 47.96f, 48.54f } };
    

    /// <summary>
    /// Only the first unlock of an achievement is saved. It goes into newAchievements, so it counts
    /// as unlocked but can still be told apart as new. Needs currentConfig, which InitRaceSettings
    /// sets.
    /// </summary>
    public void unlock(Achievement acv)
    {
        if (!isUnlocked(acv))
        {
            newAchievements[(int)acv] = true;
            Debug.Log("[ACHVS]: Achievement " + acv + " was just unlocked!");
            currentConfig.SaveAchievements();
        }
    }

    public bool isUnlocked(Achievement acv)
    {
        return unlockedAchievements[(int)acv] || newAchievements[(int)acv];
    }

    /// <summary>
    /// Must be called at the start of every race. Time trials skip allocating the tracking arrays,
    /// so ElbowedCar, SwitchedCar and Jetted expect a race against opponents.
    /// </summary>
    public void InitRaceSettings(CurrentConfig cc)
    {
        currentConfig = cc;        
        hitObstacle = hitOpponent = wasLastOnce = false; neverPassed = true; lastStanding = Int32.MaxValue;
        if(cc.gameMode != GameMode.TimeTrial) {
            // One slot for each car on the track, including the player, which is enough to hold
            // every opponent once.
            switchedCars = new Transform[cc.opponentsNumber+1];
            elbowedCars = new Transform[cc.opponentsNumber+1];
            for(int i=0; i<cc.opponentsNumber+1;i++) {
                switchedCars[i] = null;
                elbowedCars[i] = null;
            }
            // always_the_first is tracked only for quick races with the maximum lap count. In any
            // other race, alwaysFirstPos keeps whatever value it already had.
            if(cc.gameMode==GameMode.QuickRace && cc.lapsNumber==CurrentConfig.MAX_LAPS_NUMBER) {
                cc.achievements.alwaysFirstPos=true;
            }
        }
    }

    /// <summary>
    /// Elbowing a car the player already switched with, or the reverse, unlocks torment_master.
    /// </summary>
    public void ElbowedCar(Transform victim)
    {
        CheckTormenting(switchedCars,elbowedCars,victim);      
    }
    public void SwitchedCar(Transform victim)
    {
        CheckTormenting(elbowedCars,switchedCars,victim);
    }

    /// <summary>
    /// all_powerups needs a switch, an elbow and a jet in the same race, in any order. This method
    /// and CheckTormenting both test for it.
    /// </summary>
    public void Jetted()
    {
        jetted = true;
        if(switchedCars[0] && elbowedCars[0])
            {unlock(Achievement.all_powerups);}
    }

    /// <summary>
    /// standing is 1-based, and a higher number than on the previous call means the player lost a
    /// place. Example with 5 opponents: standings 2 then 3 clear neverPassed and alwaysFirstPos,
    /// and a standing of 6 sets wasLastOnce.
    /// </summary>
    public void RecordStanding(int standing)
    {
        if (standing > lastStanding)
            { neverPassed = false; }
        if (standing == currentConfig.opponentsNumber+1)
            { wasLastOnce = true; }
        if (standing > 1)
            { alwaysFirstPos = false; }

        lastStanding = standing;
    }

    /// <summary>
    /// rank is 0-based, with 0 meaning a win. It is stored as rank + 1 in bestTrackRank and used
    /// directly as the index into Tournament.SCORING. Every finish adds one to mileageLaps, so the
    /// small mileage award comes on the 51st finish.
    /// </summary>
    public void FinishedRace(Track track, CarBrand carBrand, int rank, float time)
    {
        mileageLaps++;
        if (mileageLaps > MILEAGE_LAPS_SMALL) { unlock(Achievement.mileage_small_time); }
        if (mileageLaps > MILEAGE_LAPS_BIG) { unlock(Achievement.mileage_big_time); }
        if (currentConfig.gameMode == GameMode.TimeTrial)
        {
            // Finishing a time trial marks the car. Once every car has done this track,
            // all_cars_trial unlocks, and a complete grid for all tracks adds all_cars_all_trials.
            madeTTWithCar[(int)track, (int)carBrand - 1] = true;
            bool completeTT = true;
            for (int i = 0; i < carBrandNo; i++) { if (!madeTTWithCar[(int)track, i]) { completeTT = false; } }
            if (completeTT) {
                unlock(Achievement.all_cars_trial);
                bool everythingCompleted = true;
                for (int i = 0; i < carBrandNo; i++) {
                    for (int j = 0; j < trackNo; j++) {
                        if (!madeTTWithCar[j, i]) { everythingCompleted = false; }
                    }
                }
                if (everythingCompleted) {
                    unlock(Achievement.all_cars_all_trials);
                }
            }
            if (time < TRIAL_DESIGNER_TIMES[(int)track,(int)carBrand-1]) {
                int firstTrialDesigner = (int)Achievement.beat_designer_blight_beetle;
                // Requires the designer achievements to follow beat_designer_blight_beetle in
                // track-major order, one per car. Example with 6 cars: track 2 and car value 3
                // give offset 2 * 6 + 2 = 14.
                int currentId = firstTrialDesigner+ (int)track * carBrandNo + (int)carBrand - 1;
                unlock((Achievement)currentId);
            }

        }
        else
        {
            if (!hitObstacle) { unlock(Achievement.avoid_obstacles); }
            // Podium records count only in full-field races, so smaller fields never change
            // bestTrackRank.
            if (currentConfig.opponentsNumber == CurrentConfig.MAX_OPP_NUMBER) {
                if (bestTrackRank[(int)track] > rank + 1)
                { bestTrackRank[(int)track] = rank + 1; }
                // all_on_the_box needs a top-three place (a stored value of 1 to 3) on every
                // track.
                bool allOnTheBox = true;
                for (int i = 0; i < bestTrackRank.Length; i++)
                {
                    if (bestTrackRank[i] > 3)
                    { allOnTheBox = false; }
                }
                if (allOnTheBox) { unlock(Achievement.all_on_the_box); };
            }
            // These checks run only on a win and read the flags gathered during the race by
            // RecordStanding and the hit flags.
            if (rank == 0)
            {
                wonQRWithCar[(int)track, (int)carBrand - 1] = true;
                unlock(TrackScript.WIN_ACHIEVEMENT[(int)track]);
                if (currentConfig.achievements.alwaysFirstPos) { unlock(Achievement.always_the_first);}
                
                if (!hitOpponent && currentConfig.opponentsNumber == CurrentConfig.MAX_OPP_NUMBER) { unlock(Achievement.avoid_opponents); }

                
                // last_first means the player was in last place at some point in a full-field race
                // and then won it.
                if (wasLastOnce && currentConfig.opponentsNumber == CurrentConfig.MAX_OPP_NUMBER)
                { unlock(Achievement.last_first); }

                if (neverPassed) { unlock(Achievement.never_passed); }
                // The guard limits the scan over TrackScript.WIN_ACHIEVEMENT to while
                // win_all_tracks is still locked.
                if (!isUnlocked(Achievement.win_all_tracks))
                {
                    bool winAllTracks = true;
                    for (int i = 0;  i < TrackScript.WIN_ACHIEVEMENT.Length; i++)
                    {
                        if (!isUnlocked(TrackScript.WIN_ACHIEVEMENT[i]))
                        { winAllTracks = false; }                       
                    }
                    if (winAllTracks)
                    {
                        unlock(Achievement.win_all_tracks);
                    }
                }

                // total_domination needs a quick-race win with every car on every track.
                if (!isUnlocked(Achievement.total_domination))
                { 
                    bool totalDomination = true; 
                    for (int i = 0; i < trackNo; i++) 
                    { 
                        for (int j = 0; j < carBrandNo; j++) { 
                            if (!wonQRWithCar[i, j]) { totalDomination = false; } 
                        } 
                    }
                    
                    if (totalDomination) { unlock(Achievement.total_domination); }
                }
            }
            if (currentConfig.gameMode == GameMode.Tournament)
            {
                Tournament tourney = currentConfig.tournament;
                // tourPoints is a lifetime total across all tournaments, not the current
                // tournament's score.
                tourPoints += Tournament.SCORING[rank];
                if (tourPoints > TOURPOINTS_SMALL) { unlock(Achievement.tourpoints_small_time); }
                if (tourPoints > TOURPOINTS_BIG) { unlock(Achievement.tourpoints_big_time); }
                if (tourney.PlayerQualified()) { 
                    unlock(Achievement.qualified);
                    int[] standing = tourney.DriverStanding();
                    // tourMinimalist becomes true in phase 1 only if the player holds slot
                    // PHASE_CARS[phase] - 1 of DriverStanding. It stays true while later phases
                    // keep the player in that slot, and it is cleared if the player qualifies from
                    // any other slot. Reaching the final phase with the flag still set unlocks
                    // tour_minimalist.
                    if (tourney.phase == 1 && standing[Tournament.PHASE_CARS[tourney.phase] - 1] == tourney.playerNumber)
                    {
                        Debug.Log("ACHVS: Setting tourMinimalist to TRUE.");
                        tourMinimalist = true;
                    }
                    else if (standing[Tournament.PHASE_CARS[tourney.phase] - 1] != tourney.playerNumber)
                    {
                        Debug.Log("ACHVS: Setting tourMinimalist to FALSE.");
                        tourMinimalist = false;
                    }
                }
                if (tourney.phase == Tournament.PHASES && tourMinimalist) {
                    unlock(Achievement.tour_minimalist);
                }
                if (tourney.PlayerWon())
                {
                    // This is checked before win_tournament is unlocked, so firstTourTriumph marks
                    // only the first tournament win.
                    if (!isUnlocked(Achievement.win_tournament))
                    {
                        firstTourTriumph = true;
                    }
                    wonTourWithCar[(int)carBrand - 1] = true;
                    unlock(Achievement.win_tournament);
                    bool allCarsTournament = true;
                    for (int i = 0; i < wonTourWithCar.Length; i++)
                    {
                        if (!wonTourWithCar[i]) { allCarsTournament = false; }
                    }                
                    if (allCarsTournament) {unlock(Achievement.all_cars_tournament);}
                    // dominate_tournament needs the player's points to equal the winning score
                    // times the number of phases, which means a win in every race.
                    if (tourney.results[tourney.playerNumber].points == Tournament.PHASES * Tournament.SCORING[0]) { unlock(Achievement.dominate_tournament); }
                    if (!tourney.playerUsedPowerup) { unlock(Achievement.no_powerup_tournament); }
                }
            }
        }
        // Saved after every race, even when nothing unlocked, so counters such as mileageLaps
        // persist.
        currentConfig.SaveAchievements();
    }

    /// <summary>
    /// checkIn is the other list, and finding the victim there means the same car was both elbowed
    /// and switched. The victim is then stored in the first empty slot of saveIn unless it is
    /// already there; if all slots are full, it is not stored. This whole step is skipped once both
    /// related achievements are unlocked, leaving only the all_powerups test.
    /// </summary>
    private void CheckTormenting(Transform[] checkIn, Transform[] saveIn, Transform victim){
        if(!isUnlocked(Achievement.torment_master) || !isUnlocked(Achievement.all_powerups)) {
            for(int i=0;i<checkIn.Length;i++) {
                if(checkIn[i]==victim) {
                    unlock(Achievement.torment_master);
                }
            }
            for(int i=0;i<saveIn.Length;i++) {
                if(saveIn[i]==victim) {  
                Debug.Log("ACHVS: car ["+victim.name+"] already SWITCHED/ELBOWED by Player.");
                break;}
                if(saveIn[i]==null) { 
                Debug.Log ("ACHVS: saving ["+victim.name+"] as " + (i+1)+ "th car SWITCHED/ELBOWED by Player.");
                saveIn[i]=victim; 
                break;}
            }
        }
        if(switchedCars[0] && elbowedCars[0] && jetted)
            {unlock(Achievement.all_powerups);}
    }
    
    
    /// <summary>
    /// Writes the format that the constructor parses; the trailing '#' adds an empty tenth section
    /// that parsing ignores. Ranks are joined with '$': 6 tracks with best places 1, 3, 6, 6, 2 and
    /// 6 give "1$3$6$6$2$6".
    /// </summary>
    public override string ToString()
    {
        string a = String.Empty;
        for (int i = 0; i < unlockedAchievements.Length; i++)
        {
            a += unlockedAchievements[i] ? 'T' : 'F';
        }
        a += "#";
        for (int i = 0; i < newAchievements.Length; i++)
        {
            a += newAchievements[i] ? 'T' : 'F';
        }
        a += "#";
        for (int i = 0; i < bestTrackRank.Length - 1; i++)
        { a += bestTrackRank[i].ToString() + '$'; }
        a += bestTrackRank[bestTrackRank.Length - 1];
        a += "#";
        for (int i = 0; i < wonTourWithCar.Length; i++) { a += (wonTourWithCar[i] ? 'T' : 'F'); }
        a += "#";
        a += tourPoints;
        a += "#";
        a += mileageLaps;
        a += "#";
        for (int i = 0; i < trackNo; i++)
        {
            for (int j = 0; j < carBrandNo; j++)
            {
                a += wonQRWithCar[i, j] ? 'T' : 'F';
            }
        }
        a += "#";
        for (int i = 0; i < trackNo; i++)
        {
            for (int j = 0; j < carBrandNo; j++)
            {
                a += madeTTWithCar[i, j] ? 'T' : 'F';
            }
        }
        a += "#";
        a += tourMinimalist ? 'T' : 'F';
        a += "#";
        return a;
    }
}
