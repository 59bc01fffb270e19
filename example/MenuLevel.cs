// The menu level (index 0) and the loading screen, built from GameObjects as the menu scripts look
// them up. The menu camera stands at the origin; each screen it turns to (front: main menu,
// left: quick race, right: time trial, up: tournament) holds planes (roots at the origin) whose
// children sit D in front of the camera; MenuShiftAction slides these planes.
using UnityEngine;

/// <summary>
/// Keeps no state beyond constants, so each call of Build makes a fresh set of objects; planes
/// reach each other only through the targetMenu, targetTitle and other references set on the action
/// components below.
/// </summary>
public static class MenuLevel
{
    public const string NAME = "menu";
    public const int LOADING_SCREEN_INDEX = 1;
    /// <summary>
    /// Distance from the camera to every button and text. At puts it on the view's forward axis, so
    /// whatever view is used, each point is D (plus its x and y offset) away from the origin where
    /// the camera stands.
    /// </summary>
    const float D = 25f;

    static readonly Quaternion FRONT = Quaternion.identity;
    /// <summary>
    /// AngleAxis(-90, up) turns forward (0, 0, 1) to (-1, 0, 0), so At(LEFT, 0, 0) is (-25, 0, 0),
    /// to the camera's left.
    /// </summary>
    static readonly Quaternion LEFT = Quaternion.AngleAxis(-90, Vector3.up);   // QuickRaceAction
    static readonly Quaternion RIGHT = Quaternion.AngleAxis(90, Vector3.up);   // TimeTrialAction
    /// <summary>
    /// A turn of 90 about Vector3.left takes forward to (0, 1, 0), so At(UP, 0, 0) is (0, 25, 0),
    /// straight above the camera.
    /// </summary>
    static readonly Quaternion UP = Quaternion.AngleAxis(90, Vector3.left);    // TournamentAction

    /// <summary>
    /// ExampleRunner calls this before Host.LoadLevel(0), so both indexes have a builder by the
    /// time the menu loads and a start button later asks for the loading screen.
    /// </summary>
    public static void Register()
    {
        Host.RegisterLevel(0, NAME, Build);
        Host.RegisterLevel(LOADING_SCREEN_INDEX, "loading_screen", BuildLoadingScreen);
    }

    /// <summary>
    /// Rotates the offset (x, y, D) by the view, so x and y stay horizontal and vertical as seen
    /// from that screen; for example At(FRONT, -14, 5) is (-14, 5, 25).
    /// </summary>
    static Vector3 At(Quaternion view, float x, float y)
    {
        return view * new Vector3(x, y, D);
    }

    /// <summary>
    /// The button gets the view as its rotation as well as its position, so it is turned the same
    /// way as the camera that looks at that screen; the default size is 8 by 2.5.
    /// </summary>
    static T Btn<T>(string name, Transform parent, Quaternion view, float x, float y, float w = 8f, float h = 2.5f, bool meshCollider = false) where T : Component
    {
        return Scene.Button<T>(name, parent, At(view, x, y), view, w, h, meshCollider);
    }

    static TextMesh Txt(string name, Transform parent, Quaternion view, float x, float y, string text)
    {
        return Scene.Text(name, parent, At(view, x, y), view, text);
    }

    // A plane that MenuShiftAction slides: a root at the origin.
    static Transform Plane(string name)
    {
        return new GameObject(name).transform;
    }

    /// <summary>
    /// SetActiveRecursively deactivates the plane and all its children, but the plane is not
    /// destroyed, so the components that hold its transform still reach it.
    /// </summary>
    static void Hide(Transform plane)
    {
        plane.gameObject.SetActiveRecursively(false);
    }

    // A title that MenuShiftAction drops in: its root is moved to TITLE_FINAL_POSITION (0, 14.2, 0).
    static Transform Title(string name, string text)
    {
        // The text sits 4 below its root on the front view; every title in this file belongs to a
        // front plane.
        Transform t = Plane(name);
        Scene.Text(name + "Text", t, new Vector3(0, -4, D), FRONT, text);
        Hide(t);
        return t;
    }

    static MenuShiftAction Shift(string name, Transform parent, Quaternion view, float x, float y, Transform target, MenuShiftMode mode, Transform title = null, bool removeTitle = false, bool meshCollider = false)
    {
        // Uses the default 8 by 2.5 size; only meshCollider is passed through from the caller.
        MenuShiftAction a = Btn<MenuShiftAction>(name, parent, view, x, y, 8f, 2.5f, meshCollider);
        a.targetMenu = target;
        a.mode = mode;
        a.targetTitle = title;
        a.removeTitle = removeTitle;
        return a;
    }

    // The back button of a plane (MenuBackground sends the Escape key to it).
    static MenuShiftAction Return(string name, Transform parent, Quaternion view, Transform target, MenuShiftMode mode, Transform title = null)
    {
        // Every back button sits at (16, -11), the bottom right of its view; removeTitle is true
        // exactly when a title is given.
        MenuShiftAction a = Shift(name, parent, view, 16, -11, target, mode, title, title != null);
        // The tag marks a back button; OFBack and CurrentTournamentBack are not made by Return and
        // get the same tag by hand.
        a.tag = "menu_return";
        return a;
    }

    // A car chooser (CarManagement) with its arrows, models, plates, stat words and name.
    static void CarChooser(string prefix, Transform parent, Quaternion view, float x, float y)
    {
        // Only the chooser, its name text and its arrows get the prefix; CarModels, CarPlates,
        // CarProperties and the stat texts have the same names in all three choosers.
        GameObject chooser = Scene.Obj(prefix + "CarChooser", parent);
        CarManagement cm = Scene.Add<CarManagement>(chooser);
        cm.ghostMaterials = new Material[6];
        Transform models = Scene.Obj("CarModels", chooser.transform).transform;
        Transform plates = Scene.Obj("CarPlates", chooser.transform).transform;
        // Brands are cast from i + 1, so they run from 1 to 6, while the tracks in TrackChooser
        // are cast from i and run from 0 to 5.
        for (int i = 0; i < 6; i++)
        {
            cm.ghostMaterials[i] = new Material();
            cm.ghostMaterials[i].name = "Ghost" + (CarBrand)(i + 1);
            // All six models share one point, 1 above the chooser's y, and all six plates share a
            // point 2 below it.
            GameObject model = Scene.Obj(((CarBrand)(i + 1)).ToString(), models, At(view, x, y + 1), view);
            Scene.Visual(model);
            Scene.Add<CarPresentation>(model);
            Scene.Visual(Scene.Obj("Plate" + (CarBrand)(i + 1), plates, At(view, x, y - 2), view));
        }
        Scene.Add<CarBrandDisplay>(Txt(prefix + "CarName", chooser.transform, view, x, y + 3, "").gameObject);
        // The arrows are 4 wide and 8 either side of the centre; for the quick race chooser at x
        // -12 they sit at -20 and -4, clear of the track arrows at 4 and 20.
        Btn<ChooseCarAction>(prefix + "CarPrev", chooser.transform, view, x - 8, y + 1, 4f).fwd = false;
        Btn<ChooseCarAction>(prefix + "CarNext", chooser.transform, view, x + 8, y + 1, 4f).fwd = true;
        Transform props = Scene.Obj("CarProperties", chooser.transform).transform;
        string[] names = { "PropMassText", "PropPowerText", "PropGripText", "PropTopSpeedText", "UnaccessibleText" };
        // The stat texts go down in steps of 2 from 4 below the chooser: for y 4 they are at 0,
        // -2, -4, -6 and -8.
        for (int i = 0; i < names.Length; i++)
            Txt(names[i], props, view, x, y - 4 - 2 * i, "");
    }

    // The track chooser (TrackManagement) that ChooseCarAction finds as FreeChooseTrack.
    static void TrackChooser(string prefix, Transform parent, Quaternion view, float x, float y)
    {
        // The name FreeChooseTrack and RecordDisplay are not prefixed, so the quick race and time
        // trial planes each hold an object of that name.
        GameObject chooser = Scene.Obj("FreeChooseTrack", parent);
        Scene.Add<TrackManagement>(chooser);
        Transform thumbs = Scene.Obj("TrackThumbs", chooser.transform).transform;
        for (int i = 0; i < 6; i++)
            Scene.Visual(Scene.Obj("Track" + (Track)i + "Thumb", thumbs, At(view, x, y + 1), view));
        Scene.Add<TrackDisplay>(Txt(prefix + "TrackName", chooser.transform, view, x, y + 3, "").gameObject);
        Btn<ChooseTrackAction>(prefix + "TrackPrev", chooser.transform, view, x - 8, y + 1, 4f).fwd = false;
        Btn<ChooseTrackAction>(prefix + "TrackNext", chooser.transform, view, x + 8, y + 1, 4f).fwd = true;
        Txt("RecordDisplay", chooser.transform, view, x, y - 2, "");
    }

    // The plane a start button slides to before the race level loads.
    static Transform Loading(string name, Quaternion view)
    {
        // The loading plane is left active here; each caller hides it after building.
        Transform plane = Plane(name);
        Txt(name + "Text", plane, view, 0, 0, "Loading...");
        return plane;
    }

    static void Build()
    {
        // MenuManagement comes first: on the first run its OnEnable finds no config yet, so only
        // its Start prepares the menu and the splash screen stays until it fades.
        Transform main = Plane("MainMenu");
        // MenuManagement sits on the main plane itself, the parent of the buttons collected into
        // menuButtons below.
        MenuManagement mm = Scene.Add<MenuManagement>(main.gameObject);
        Scene.Add<CurrentConfigScript>(new GameObject("CurrentConfig"));
        // The camera at the origin is what makes every At point D away from it on each of the four
        // screens.
        Scene.MainCamera(Vector3.zero, FRONT);
        GameObject background = new GameObject("MenuBackground");
        Scene.Visual(background);
        Scene.Add<MenuBackground>(background);
        GlobalMenuAudio gma = Scene.Add<GlobalMenuAudio>(background);
        gma.clickClip = new AudioClip("click", 0.1f);
        gma.shiftClip = new AudioClip("shift", 0.3f);
        // the check of the Java bridge, logged at start
        Scene.Add<TestActivityWrapper>(new GameObject("TestActivity"));

        // Splash screen: fades out (HideItHandler at the end of Fadeout) two seconds after start.
        Transform splash = Plane("SplashScreen");
        // At D - 5 the splash text is nearer than the buttons at D, in front of the main menu.
        TextMesh splashText = Scene.Text("Splash", splash, new Vector3(0, 0, D - 5), FRONT, "(splash screen)");
        Animation fade = Scene.Add<Animation>(splashText.gameObject);
        AnimationClip fadeout = new AnimationClip("Fadeout", 1f);
        // The clip is 1 second long and the event fires at 1 second, at its end.
        fadeout.AddEvent(new AnimationEvent { functionName = "HideMe", time = 1f });
        fade.AddClip(fadeout, "Fadeout");
        Scene.Add<HideItHandler>(splashText.gameObject);

        // Front: the main menu.
        Btn<QuickRaceAction>("ButtonQuickRace", main, FRONT, -14, 5, meshCollider: true);
        Btn<TimeTrialAction>("ButtonTimeTrial", main, FRONT, 0, 5, meshCollider: true);
        TournamentAction tour = Btn<TournamentAction>("ButtonTournament", main, FRONT, 14, 5, meshCollider: true);
        BuyFullGameAction teaser = Btn<BuyFullGameAction>("ButtonTourTeaser", main, FRONT, 14, 1, meshCollider: true);
        Transform optionsTitle = Title("OptionsTitle", "Options");
        Transform options = Plane("OptionsMenu");
        Shift("ButtonOptions", main, FRONT, -14, -3, options, MenuShiftMode.Right, optionsTitle, meshCollider: true);
        Transform recordsTitle = Title("RecordsTitle", "Records");
        Transform records = Plane("RecordsMenu");
        Shift("ButtonRecords", main, FRONT, 0, -3, records, MenuShiftMode.Right, recordsTitle, meshCollider: true);
        Transform creditsTitle = Title("CreditsTitle", "Credits");
        Transform credits = Plane("CreditsMenu");
        Shift("ButtonCredits", main, FRONT, 14, -3, credits, MenuShiftMode.Right, creditsTitle, meshCollider: true);
        Transform of = Plane("OFMenu");
        EnterOFMenuAction enterOF = Btn<EnterOFMenuAction>("ButtonOpenFeint", main, FRONT, -14, -8, meshCollider: true);
        enterOF.targetMenu = of;
        enterOF.mode = MenuShiftMode.Right;
        Btn<OffAction>("ButtonOff", main, FRONT, 14, -8, meshCollider: true);
        mm.splashScreen = splash;
        mm.tournamentButton = tour.transform;
        mm.tourTeaserButton = teaser.transform;
        // Taken after every main menu button is made: nine children (quick race, time trial,
        // tournament, teaser, options, records, credits, the OF button and off). The titles and
        // target planes are separate roots, not children. A button added to main after this line
        // would be missing from the array.
        mm.menuButtons = new Transform[main.childCount];
        int n = 0;
        foreach (Transform button in main) mm.menuButtons[n++] = button;

        // Front: options (difficulty, race camera, audio bars, reset).
        ChangeDiffAction diff = Btn<ChangeDiffAction>("ButtonDifficulty", options, FRONT, -16, 6);
        diff.diffDisplay = Txt("DifficultyDisplay", options, FRONT, -6, 6, "");
        diff.diffExplanation = Txt("DifficultyExplanation", options, FRONT, 10, 6, "");
        Btn<TrackingTargetAction>("ButtonCameraTarget", options, FRONT, -16, 2);
        Txt("CameraTargetLabel", options, FRONT, -4, 2, "Camera follows:");
        Scene.Add<TrackingTargetDisplay>(Txt("CameraTargetDisplay", options, FRONT, 8, 2, "").gameObject);
        // The audio object holds the sound sample and AudioManagement; the labels and bars below
        // are its children.
        GameObject audio = Scene.Obj("AudioSettings", options, At(FRONT, 0, -4), FRONT);
        Scene.Audio(audio, "fx-sample");
        Scene.Add<AudioManagement>(audio);
        Txt("MusicLabel", audio.transform, FRONT, -14, -2, "Music");
        Txt("FXLabel", audio.transform, FRONT, -14, -6, "Sound effects");
        foreach (string bar in new string[] { "Music", "FX" })
        {
            // Music at -2, FX at -6; the bar and its collider share place and the 16 by 2 size, so
            // ExampleRunner.Tap's across value picks a point along the bar, 0 its left end and 1
            // its right.
            float y = bar == "Music" ? -2 : -6;
            Scene.Visual(Scene.Obj(bar + "VolumeBar", audio.transform, At(FRONT, 4, y), FRONT), 16f, 2f);
            Btn<Transform>(bar + "VolumeCollider", audio.transform, FRONT, 4, y, 16f, 2f);
        }
        // Bottom left, opposite the back button at the bottom right.
        Btn<QuitAction>("ButtonResetAndQuit", options, FRONT, -16, -11);
        Return("OptionsBack", options, FRONT, main, MenuShiftMode.Left, optionsTitle);
        // Hidden only after all its children exist, so they are hidden with it.
        Hide(options);

        // Front: records (best time of the chosen car on the chosen track).
        Scene.Add<RecordLabelDisplay>(Txt("RecordLabel", records, FRONT, 0, 6, "").gameObject);
        Scene.Add<RecordDisplay>(Txt("RecordTime", records, FRONT, 0, 3, "").gameObject);
        Btn<CarBrandAction>("ButtonRecordsCar", records, FRONT, -10, -2);
        Scene.Add<CarBrandDisplay>(Txt("RecordsCarDisplay", records, FRONT, -10, -5, "").gameObject);
        Btn<TrackAction>("ButtonRecordsTrack", records, FRONT, 10, -2);
        Scene.Add<TrackDisplay>(Txt("RecordsTrackDisplay", records, FRONT, 10, -5, "").gameObject);
        Return("RecordsBack", records, FRONT, main, MenuShiftMode.Left, recordsTitle);
        Hide(records);

        // Front: credits. CreditsScroll reads its first child's colour when it wakes, so its lines
        // stay active (transparent, colliders off) while the plane is hidden.
        GameObject scroll = Scene.Obj("CreditsScroll", credits);
        // The website line is the fifth (i == 4); the others are plain texts.
        string[] lines = { "Game design and programming", "The game team", "Graphics and sound", "The art team", "Visit our website", "Thank you for playing!" };
        Transform line = null;
        for (int i = 0; i < lines.Length; i++)
        {
            // Lines go down in steps of 2 from y -6 to -16, on the front view at distance D.
            Vector3 pos = new Vector3(0, -6 - 2 * i, D);
            if (i == 4)
            {
                OpenUrlAction web = Scene.Button<OpenUrlAction>("CreditsWebsite", scroll.transform, pos, FRONT, 12f, 1.5f);
                web.url = "http://www.example.com";
                // With the collider off, TappableColliders skips the website line, so it is never
                // in the tap list.
                web.collider.enabled = false;
                // A TextMesh is added so the website button shows a line of text like the others.
                Scene.Add<TextMesh>(web.gameObject).text = lines[i];
                line = web.transform;
            }
            else
                line = Scene.Text("CreditsLine" + (i + 1), scroll.transform, pos, FRONT, lines[i]).transform;
            // Alpha 0 is below the 0.1 that ExampleRunner.Texts needs, so these lines are not
            // reported while transparent.
            line.renderer.material.color = new Color(1, 1, 1, 0);
        }
        // After the loop, line holds the last line (i == 5).
        Scene.Add<CreditsScroll>(scroll).lastCredit = line;
        GameObject creditsBack = Return("CreditsBack", credits, FRONT, main, MenuShiftMode.Left, creditsTitle).gameObject;
        // Only the plane, the scroll and the back button are switched off; SetActiveRecursively is
        // not used here.
        credits.gameObject.active = false;
        scroll.active = false;
        creditsBack.active = false;

        // Front: OpenFeint.
        Txt("OFInfo", of, FRONT, 0, 4, "OpenFeint");
        // MenuOFBackAction is not made by Shift, so its target, mode and tag are set by hand.
        MenuOFBackAction ofBack = Btn<MenuOFBackAction>("OFBack", of, FRONT, 16, -11);
        ofBack.targetMenu = main;
        ofBack.mode = MenuShiftMode.Left;
        ofBack.tag = "menu_return";
        Hide(of);

        // Front: the tournament after a tournament race (standing, next phase) and its triumph.
        Transform tourTitle = Title("TournamentTitle", "Tournament");
        Transform current = Plane("CurrentTournamentMenu");
        Transform nextLoading = Loading("NextPhaseLoading", FRONT);
        // The next phase button slides to NextPhaseLoading, a front loading plane of its own.
        NextPhaseAction next = Btn<NextPhaseAction>("ButtonNextPhase", current, FRONT, 16, -11, meshCollider: true);
        next.targetMenu = nextLoading;
        next.mode = MenuShiftMode.Right;
        Txt("TournamentLabelDisplay", current, FRONT, 0, 8, "");
        Scene.Add<CurrentTournamentDisplay>(Txt("CurrentTournamentDrivers", current, FRONT, -6, 2, "").gameObject);
        Txt("TournamentStandingPointsDisplay", current, FRONT, 10, 2, "");
        Txt("TournamentBottomLine", current, FRONT, -6, -6, "");
        Txt("TournamentNextPhaseName", current, FRONT, 8, -6, "");
        // removeTitle is true, so leaving for the main menu takes the tournament title with it.
        MenuShiftAction currentBack = Shift("CurrentTournamentBack", current, FRONT, -16, -11, main, MenuShiftMode.Left, tourTitle, true);
        currentBack.tag = "menu_return";
        Hide(current);
        Hide(nextLoading);
        Transform triumph = Plane("TournamentTriumph");
        Txt("TriumphText", triumph, FRONT, 0, 4, "You have won the Tournament!");
        TriumphManagement tm = Scene.Add<TriumphManagement>(triumph.gameObject);
        tm.unlockedContentInfo = Txt("UnlockedContentInfo", triumph, FRONT, 0, 0, "New car and track unlocked!");
        tm.triumphAudio = Scene.Audio(triumph.gameObject, "triumph");
        // No title is given, so the OK button's removeTitle is false; it goes to the standing
        // plane.
        Return("TriumphOk", triumph, FRONT, current, MenuShiftMode.Right);
        Hide(triumph);
        // MenuManagement gets these planes and the title here, since it builds none of them.
        mm.tournamentMenu = current;
        mm.tournamentTriumph = triumph;
        mm.freeTournamentTitle = tourTitle;

        // Left: quick race: the number of cars and laps, then the car and track. The choosers
        // sit on planes that MenuShiftAction enables, so they show the current choice each time.
        // Start and buy buttons come before the choosers, which show or hide them when enabled.
        Transform quick = Plane("QuickRaceMenu");
        Transform quickChoose = Plane("QuickRaceChooseMenu");
        Transform quickLoading = Loading("QuickRaceLoading", LEFT);
        Txt("QuickRaceTitle", quick, LEFT, 0, 11, "Quick race");
        Txt("OpponentsLabel", quick, LEFT, -10, 4, "Cars");
        Btn<OpponentNumberAction>("OpponentsPrev", quick, LEFT, -4, 4, 3f).fwd = false;
        Scene.Add<OpponentNumberDisplay>(Txt("OpponentsDisplay", quick, LEFT, 1, 4, "").gameObject);
        Btn<OpponentNumberAction>("OpponentsNext", quick, LEFT, 6, 4, 3f).fwd = true;
        Txt("LapsLabel", quick, LEFT, -10, -1, "Laps");
        Btn<LapsNumberAction>("LapsPrev", quick, LEFT, -4, -1, 3f).fwd = false;
        Scene.Add<LapsNumberDisplay>(Txt("LapsDisplay", quick, LEFT, 1, -1, "").gameObject);
        Btn<LapsNumberAction>("LapsNext", quick, LEFT, 6, -1, 3f).fwd = true;
        // A BackAction, not a MenuShiftAction, so this button has no tag and no target.
        Btn<BackAction>("QuickRaceBack", quick, LEFT, -16, -11);
        Shift("QuickRaceNext", quick, LEFT, 16, -11, quickChoose, MenuShiftMode.Right);
        // ButtonGo and ButtonBuy names repeat on the three choose planes; ExampleRunner.Tap finds
        // only active objects in view, so only the shown plane's button is tapped.
        StartQuickRaceAction go = Btn<StartQuickRaceAction>("ButtonGo", quickChoose, LEFT, 16, -7);
        go.targetMenu = quickLoading;
        go.mode = MenuShiftMode.Right;
        Btn<BuyFullGameAction>("ButtonBuy", quickChoose, LEFT, 4, -11);
        // The car chooser is on the left half of the view, the track chooser on the right, both at
        // y 4.
        CarChooser("", quickChoose, LEFT, -12, 4);
        TrackChooser("", quickChoose, LEFT, 12, 4);
        Return("QuickRaceChooseBack", quickChoose, LEFT, quick, MenuShiftMode.Left);
        Hide(quickChoose);
        // Six big thumbs share one point 5 above the middle of the left view, named by the Track
        // values 0 to 5.
        GameObject bigThumbs = Scene.Obj("BigTrackThumbs", quickLoading);
        for (int i = 0; i < 6; i++)
            Scene.Visual(Scene.Obj((Track)i + "BigThumb", bigThumbs.transform, At(LEFT, 0, 5), LEFT));
        // ShowTrackThumb sits on the quick race loading plane; the time trial and tournament
        // loading planes have none.
        Scene.Add<ShowTrackThumb>(quickLoading.gameObject);
        Hide(quickLoading);

        // Right: time trial (own ghost, or the online one with the small OpenFeint button).
        Transform trial = Plane("TimeTrialMenu");
        Transform trialChoose = Plane("TimeTrialChooseMenu");
        Transform trialLoading = Loading("TimeTrialLoading", RIGHT);
        Txt("TimeTrialTitle", trial, RIGHT, 0, 11, "Time trial");
        Btn<BackAction>("TimeTrialBack", trial, RIGHT, -16, -11);
        Shift("TimeTrialNext", trial, RIGHT, 16, -11, trialChoose, MenuShiftMode.Right);
        StartTimeTrialAction trialGo = Btn<StartTimeTrialAction>("ButtonGo", trialChoose, RIGHT, 16, -7);
        trialGo.targetMenu = trialLoading;
        trialGo.mode = MenuShiftMode.Right;
        // The small button shares the time trial loading plane with trialGo, so both starts slide
        // to the same place.
        StartOFTrialAction ofTrial = Btn<StartOFTrialAction>("ButtonOFsmall", trialChoose, RIGHT, 4, -7);
        ofTrial.targetMenu = trialLoading;
        ofTrial.mode = MenuShiftMode.Right;
        Btn<BuyFullGameAction>("ButtonBuy", trialChoose, RIGHT, 4, -11);
        CarChooser("Trial", trialChoose, RIGHT, -12, 4);
        TrackChooser("Trial", trialChoose, RIGHT, 12, 4);
        Return("TimeTrialChooseBack", trialChoose, RIGHT, trial, MenuShiftMode.Left);
        Hide(trialChoose);
        Hide(trialLoading);

        // Up: tournament (new one with a car chooser, continue, standing).
        Transform tourMenu = Plane("TournamentMenu");
        Transform newTour = Plane("NewTournamentMenu");
        Transform standings = Plane("TournamentStandingsMenu");
        // The tournament has a car chooser but no track chooser, and it is centred at x 0.
        Transform tourLoading = Loading("TournamentLoading", UP);
        Txt("TournamentMenuTitle", tourMenu, UP, 0, 11, "Tournament");
        Shift("ButtonNewTournament", tourMenu, UP, -12, 4, newTour, MenuShiftMode.Right);
        Btn<ContinueTournamentAction>("ButtonContinueTournament", tourMenu, UP, 12, 4);
        Shift("ButtonStandings", tourMenu, UP, 0, -2, standings, MenuShiftMode.Right);
        Btn<BackAction>("TournamentBack", tourMenu, UP, -16, -11);
        StartTournamentAction tourGo = Btn<StartTournamentAction>("ButtonGo", newTour, UP, 16, -7);
        tourGo.targetMenu = tourLoading;
        tourGo.mode = MenuShiftMode.Right;
        Btn<BuyFullGameAction>("ButtonBuy", newTour, UP, 4, -11);
        CarChooser("Tour", newTour, UP, 0, 4);
        Return("NewTournamentBack", newTour, UP, tourMenu, MenuShiftMode.Left);
        Hide(newTour);
        Scene.Add<TournamentStandingDisplay>(Txt("TournamentStandings", standings, UP, -6, 2, "").gameObject);
        // Same name as the text on the current tournament plane; each plane has its own object.
        Txt("TournamentStandingPointsDisplay", standings, UP, 12, 2, "");
        Return("StandingsBack", standings, UP, tourMenu, MenuShiftMode.Left);
        Hide(standings);
        Hide(tourLoading);
    }

    // The loading screen: LoadingScreenManagement shows the content of the build, LoadingAction
    // loads the race level.
    static void BuildLoadingScreen()
    {
        // The loading screen has its own camera, at the origin facing front, since the menu's
        // objects are not part of this level.
        Scene.MainCamera(Vector3.zero, FRONT);
        GameObject screen = new GameObject("LoadingScreen");
        LoadingScreenManagement lsm = Scene.Add<LoadingScreenManagement>(screen);
        // The full text is centred; the free text sits 4 below it.
        lsm.fullContent = Txt("FullContent", screen.transform, FRONT, 0, 0, "Loading...").transform;
        lsm.freeContent = Txt("FreeContent", screen.transform, FRONT, 0, -4, "Loading... Get the full version for all cars and tracks!").transform;
        // LoadingAction shares the object with LoadingScreenManagement.
        Scene.Add<LoadingAction>(screen);
    }
}
