/*
 * Builds every scene in code: Register maps each scene name to a builder, and Engine.LoadScene
 * runs that builder and only afterwards gives Awake and OnEnable to what it made. That order lets
 * the builders fill in every field and cross-reference between components before any game script
 * runs. Small helpers make named objects, placeholder materials, silent clips, sources, curves,
 * labels and buttons, and the builders compose them. Init makes the splash. Menu makes all
 * submenus and hides every one but the main menu at its end. Track, registered under four names,
 * makes the oval, four riders and the managers that reference them.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part: one builder per scene that the game loads, making in code the objects,
/// components and field values that its scripts look up or are handed. Art is a blank placeholder,
/// a material with a name; the four tracks share one layout.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Init", Init);
		Engine.RegisterScene("Menu", Menu);
		// All four track names share the Track builder, so "track 1" and "track 4" give the same
		// layout; only the loaded name in Application.loadedLevelName differs.
		for (int i = 1; i <= 4; i++) Engine.RegisterScene("track " + i, Track);
	}

	// Placeholders and small helpers

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		// The position is local, so under a parent it is an offset from that parent; a Label at
		// (0, 0) under a button sits on the button.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static MeshRenderer Art(GameObject go, string material)
	{
		var r = go.AddComponent<MeshRenderer>();
		// Every call makes a fresh material that carries only the given name, which is what
		// Engine.Show prints in brackets for a visible renderer.
		r.sharedMaterial = new Material(material);
		return r;
	}

	static TextAsset Data(string file)
	{
		// Reads the file next to the built executable, so languages.txt and credits.txt have to
		// sit in the output folder; File.ReadAllText throws if one is missing, and the scene build
		// stops there.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
	}

	static AudioClip Clip(string name, float seconds)
	{
		// Samples are seconds times 44100 at 44100 Hz, so the clip's length equals the seconds
		// given. Clip("Click", 0.1f) holds 4410 samples and lasts 0.1 s; the cast drops any
		// fraction of a sample.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static AudioSource Sound(GameObject go, AudioClip clip, bool loop = false, bool playOnAwake = false)
	{
		var s = go.AddComponent<AudioSource>();
		s.clip = clip;
		s.loop = loop;
		// The defaults make a source silent at load, because playOnAwake is false unless a caller
		// passes true. A source added without this helper starts with playOnAwake true.
		s.playOnAwake = playOnAwake;
		return s;
	}

	static AnimationCurve Curve(params float[] timeValue)
	{
		// Arguments are time, value pairs: Curve(0, 0.8f, 5, 1.8f) makes keys (0, 0.8) and (5,
		// 1.8). With an odd count, the integer division drops the last number.
		var keys = new Keyframe[timeValue.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
		return new AnimationCurve(keys);
	}

	/// <summary>A text with a shadow; localised when it holds a key of the languages file.</summary>
	static TextMesh Label(string name, GameObject parent, float x, float y, string text, bool localised = true)
	{
		var go = Obj(name, parent, x, y);
		Art(go, "Font");
		var tm = go.AddComponent<TextMesh>();
		tm.text = text;
		if (localised) go.AddComponent<LocalisedTextMesh>();
		// Every label gets the same shadow: half-transparent black, offset 0.03 right, 0.03 down
		// and 0.01 further from the camera.
		var shadow = go.AddComponent<LabelShadow>();
		shadow.shadowLocalOffset = new Vector3(0.03f, -0.03f, 0.01f);
		shadow.shadowColor = new Color(0, 0, 0, 0.5f);
		return tm;
	}

	static GameObject Button(string name, GameObject parent, float x, float y, string key, float width = 3f)
	{
		var go = Obj(name, parent, x, y);
		Art(go, "Button");
		// The collider makes the button clickable: Engine.Click picks the first active object of
		// that name with an enabled collider. Height and depth are fixed, and only the width
		// varies, 3 by default.
		go.AddComponent<BoxCollider>().size = new Vector3(width, 0.6f, 0.1f);
		// A null key leaves the button without a label so the caller can add its own, as the rider
		// and trails buttons do.
		if (key != null) Label(name + "Label", go, 0, 0, key, true);
		return go;
	}

	static void ChangeMenu(GameObject button, Menu current, Menu changeTo, bool back = false)
	{
		var b = button.AddComponent<ButtonChangeMenu>();
		b.current = current;
		b.changeTo = changeTo;
		b.back = back;
	}

	static void Camera()
	{
		// Each scene builds its own camera, since LoadScene destroys every root object not kept
		// across loads, the old camera included.
		var cam = Obj("Main Camera", null, 0, 0, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraPosition>();
	}

	static T Curtain<T>(string name) where T : MenuCurtain, new()
	{
		// The curtain sits at z -5, between the camera at -10 and the scene at z 0. Its material
		// is named after the object, e.g. "Curtain" or "PauseCurtain".
		var go = Obj(name, null, 0, 0, -5);
		Art(go, name);
		return go.AddComponent<T>();
	}

	static T MenuObj<T>(string name) where T : Menu, new()
	{
		return Obj(name).AddComponent<T>();
	}

	// Init: the splash

	static void Init()
	{
		Camera();
		Art(Obj("Logo"), "Logo");
		// The Init component gets its curtain before either is awoken, which LoadScene does only
		// after this builder returns.
		Obj("Init").AddComponent<Init>().curtain = Curtain<MenuCurtain>("Curtain");
	}

	// Menu

	static void Menu()
	{
		Camera();
		Obj("GUIGlobals").AddComponent<GUIGlobals>()._fullVersion = false;
		Obj("LanguageManager").AddComponent<LanguageManager>().textAsset = Data("languages.txt");

		var bgm = Obj("BGMManager");
		// The music source starts with no clip and loops; BGMManager sets the clip in PlayMenu or
		// PlayInGame. On a later menu load, this new BGMManager destroys its own object in Awake,
		// because the first one is kept across loads.
		Sound(bgm, null, true);
		var music = bgm.AddComponent<BGMManager>();
		music.menuMusic = Clip("MenuMusic", 95);
		music.inGameMusic = Clip("InGameMusic", 120);

		var click = Obj("ClickManager");
		Sound(click, Clip("Click", 0.1f));
		click.AddComponent<ClickManager>();

		var loader = Obj("TrackLoader");
		// The source is disabled when built, so Awaken skips its enable step, and the start sound
		// stays silent at load even though it is set to play on awake.
		Sound(loader, Clip("StartSound", 1.4f), false, true).enabled = false;
		loader.AddComponent<TrackLoader>();

		var main = MenuObj<Menu>("MainMenu");
		var mode = MenuObj<Menu>("ModeMenu");
		var individual = MenuObj<MenuIndividual>("IndividualMenu");
		var team = MenuObj<MenuTeam>("TeamMenu");
		var tracks = MenuObj<Menu>("TrackMenu");
		var options = MenuObj<Menu>("OptionsMenu");
		var howToPlay = MenuObj<Menu>("HowToPlayMenu");
		var credits = MenuObj<Menu>("CreditsMenu");
		var curtain = Curtain<MenuCurtain>("Curtain");

		ChangeMenu(Button("PlayButton", main.gameObject, 0, 1.5f, "UI_PLAY"), main, mode);
		ChangeMenu(Button("OptionsButton", main.gameObject, 0, 0.8f, "UI_OPTIONS"), main, options);
		var howTo = Button("HowToPlayButton", main.gameObject, 0, 0.1f, "UI_HOW_TO_PLAY").AddComponent<ButtonChangeMenuHowToPlay>();
		howTo.current = main;
		howTo.changeTo = howToPlay;
		ChangeMenu(Button("CreditsButton", main.gameObject, 0, -0.6f, "UI_CREDITS"), main, credits);
		Button("QuitButton", main.gameObject, 0, -1.3f, "UI_QUIT").AddComponent<ButtonQuitGame>().curtain = curtain;
		Button("BuyFullVersionButton", main.gameObject, 0, -2.4f, "UI_BUY").AddComponent<ButtonBuyFullVersion>();

		ChangeMenu(Button("IndividualButton", mode.gameObject, 0, 0.8f, "UI_INDIVIDUAL"), mode, individual);
		ChangeMenu(Button("TeamButton", mode.gameObject, 0, 0, "UI_TEAM"), mode, team);
		ChangeMenu(Button("ModeBack", mode.gameObject, 0, -1.5f, "UI_BACK"), mode, main, true);

		foreach (Menu riders in new Menu[] { individual, team })
		{
			// The rider row and its navigation are made twice. The prefix keeps the object names
			// apart, e.g. IndividualPlayer1 and TeamPlayer1, so Click can reach either.
			string prefix = riders == individual ? "Individual" : "Team";
			for (int i = 0; i < 4; i++)
			{
				// x = -2.25 + 1.5i puts the four buttons at -2.25, -0.75, 0.75 and 2.25, which are
				// 1.5 apart, so the 1.4 width leaves 0.1 between neighbours.
				var button = Button(prefix + "Player" + (i + 1), riders.gameObject, -2.25f + 1.5f * i, 0.5f, null, 1.4f);
				var rider = button.AddComponent<ButtonPlayerCPUSwitch>();
				rider.index = i;
				// The unlocalised, empty label is handed to the switch as txt for it to write
				// into.
				rider.txt = Label(prefix + "Player" + (i + 1) + "Label", button, 0, 0, "", false);
			}
			ChangeMenu(Button(prefix + "Next", riders.gameObject, 1.6f, -1.5f, "UI_NEXT"), riders, tracks);
			ChangeMenu(Button(prefix + "Back", riders.gameObject, -1.6f, -1.5f, "UI_BACK"), riders, mode, true);
		}

		// One locked material is shared by all four track buttons.
		var locked = new Material("TrackLocked");
		for (int i = 0; i < 4; i++)
		{
			// The tracks sit at x -4.5, -1.5, 1.5 and 4.5, each holding its button, a label and an
			// icon as children.
			var track = Obj("Track" + (i + 1), tracks.gameObject, -4.5f + 3f * i, 0.5f);
			var button = Obj("Track" + (i + 1) + "Button", track);
			Art(button, "Track" + (i + 1));
			// The collider covers the 2.6 by 1.6 picture; Click reaches these buttons by the names
			// Track1Button to Track4Button.
			button.AddComponent<BoxCollider>().size = new Vector3(2.6f, 1.6f, 0.1f);
			var select = button.AddComponent<ButtonTrackSelect>();
			select.index = i;
			select.current = tracks;
			select.curtain = curtain;
			select.lockedMaterial = locked;
			Label("AdsLeftLabel", track, 0, -1.1f, "", false);
			Art(Obj("Icon", track, 0, 0.2f, -0.1f), "TrackOpen");
		}
		// The track screen's back button has two targets, one per rider menu, instead of a single
		// changeTo.
		var trackBack = Button("TrackBack", tracks.gameObject, 0, -2.3f, "UI_BACK").AddComponent<ButtonChangeMenuIndividualOrTeam>();
		trackBack.current = tracks;
		trackBack.changeToIndividual = individual;
		trackBack.changeToTeam = team;
		trackBack.back = true;

		// The slider names Difficulty, Speed, SoundVolume and MusicVolume are the names the host's
		// drag command takes.
		Slider<ScrollBarDifficulty>("Difficulty", options.gameObject, 2f, "OPT_DIFFICULTY", 3);
		Slider<ScrollBarSpeed>("Speed", options.gameObject, 1.2f, "OPT_SPEED", 3);
		Slider<ScrollBarSoundVolume>("SoundVolume", options.gameObject, 0.4f, "OPT_SOUND", 0);
		Slider<ScrollBarMusicVolume>("MusicVolume", options.gameObject, -0.4f, "OPT_MUSIC", 0);
		var trails = Button("TrailsButton", options.gameObject, 0, -1.2f, null);
		Label("TrailsLabel", options.gameObject, -3f, -1.2f, "OPT_TRAILS");
		// The trails button has no label of its own. TrailsValue inside it shows OPT_ENABLED
		// first, and ButtonChangeTrails holds its LocalisedTextMesh.
		trails.AddComponent<ButtonChangeTrails>().trailsValue = Label("TrailsValue", trails, 0, 0, "OPT_ENABLED").GetComponent<LocalisedTextMesh>();
		ChangeMenu(Button("OptionsBack", options.gameObject, 0, -2.2f, "UI_BACK"), options, main, true);

		// The hint text and icon start on the first hint of both lists, HINT_THROTTLE and
		// HintThrottle.
		var hintText = Label("HintText", howToPlay.gameObject, 0, 1f, "HINT_THROTTLE");
		var hintIcon = Art(Obj("HintIcon", howToPlay.gameObject, 0, -0.4f), "HintThrottle");
		Button("NextHintButton", howToPlay.gameObject, 0, -2f, "UI_NEXT").AddComponent<ButtonNextHint>();
		var hints = Obj("HintsManager").AddComponent<HintsManager>();
		hints.howToPlayMenu = howToPlay;
		hints.mainMenu = main;
		hints.hintTextMesh = hintText.GetComponent<LocalisedTextMesh>();
		hints.hintIcon = hintIcon;
		// androidHintsFree has four hints, and mobileHintsFull has the first three of them.
		hints.androidHintsFree = Hints("THROTTLE", "TURN", "TOUCH", "UNLOCK");
		hints.mobileHintsFull = Hints("THROTTLE", "TURN", "TOUCH");

		// The credits text starts empty, unlocalised and below centre; CreditsContent is handed
		// the credits file for it.
		var creditsText = Label("CreditsText", credits.gameObject, 0, -3f, "", false);
		var scroll = creditsText.gameObject.AddComponent<CreditsContent>();
		scroll.creditsFiles = new TextAsset[] { Data("credits.txt") };
		scroll.speed = 0.5f;
		scroll.maxLocalHeight = 5f;
		ChangeMenu(Button("CreditsBack", credits.gameObject, 4.5f, -3f, "UI_BACK", 2f), credits, main, true);

		// Hiding comes after all the wiring. LoadScene awakens only what is active once the
		// builder returns, so components under these menus get Awake only when first shown, while
		// MainMenu's run at load.
		foreach (Menu hidden in new Menu[] { mode, individual, team, tracks, options, howToPlay, credits })
			hidden.gameObject.SetActive(false);
	}

	static void Slider<T>(string name, GameObject parent, float y, string key, int fixedValues) where T : ScrollBar, new()
	{
		// The collider sits on the named object, so "drag Speed 1.5" presses this bar. The label
		// goes on the parent at x -3 beside the bar, and the knob at z -0.1 lies nearer the camera
		// than the bar.
		var go = Obj(name, parent, 0, y);
		go.AddComponent<BoxCollider>().size = new Vector3(3f, 0.5f, 0.1f);
		Label(name + "Label", parent, -3f, y, key);
		var color = Obj(name + "Color", go);
		var bar = go.AddComponent<T>();
		bar.knob = Obj(name + "Knob", go, 0, 0, -0.1f).transform;
		Art(bar.knob.gameObject, "Knob");
		bar.colorPivot = color.transform;
		bar.colorRenderer = Art(color, "SliderColor");
		bar.fixedValues = fixedValues;
	}

	static HintsManager.Hint[] Hints(params string[] names)
	{
		// Each name yields a text key and an icon material, with the first letter kept and the
		// rest lower-cased: "UNLOCK" gives HINT_UNLOCK and HintUnlock.
		return Array.ConvertAll(names, n => new HintsManager.Hint { textKey = "HINT_" + n, iconMaterial = new Material("Hint" + n.Substring(0, 1) + n.Substring(1).ToLowerInvariant()) });
	}

	// The tracks: one oval, ridden counter-clockwise. Straights along x between -Half and Half,
	// bends about (±Half, 0); the track runs from InnerRadius to OuterRadius.

	public const float Half = 3f, InnerRadius = 1.5f, OuterRadius = 2.9f;
	/// <summary>
	/// Index i is the same colour for a rider's pawn, result icon, input button and atlas slot, red
	/// first.
	/// </summary>
	static readonly string[] colours = { "Red", "Blue", "White", "Yellow" };

	static void Track()
	{
		Camera();
		Obj("SpeedManager").AddComponent<SpeedManager>();
		var ai = Obj("AIManager").AddComponent<AIManager>();
		// The three riding lines lie at 2.4, 2.2 and 2.0 from the bend centres, all inside the
		// track's 1.5 to 2.9 band. The box widths shrink with them, from 0.4 to 0.1.
		ai.targetsEasy = Line(2.4f);
		ai.targetsMedium = Line(2.2f);
		ai.targetsHard = Line(2.0f);
		ai.boxWidthEasy = 0.4f;
		ai.boxWidthMedium = 0.25f;
		ai.boxWidthHard = 0.1f;
		// Two keys, 0.8 at time 0 and 1.8 at time 5.
		ai.reactionCurve = Curve(0, 0.8f, 5, 1.8f);
		var audio = Obj("AudioManager").AddComponent<AudioManager>();
		Obj("TrailsManager").AddComponent<TrailsManager>().material = new Material("Trail");
		var atlas = Obj("MotorcyclesAtlasManager").AddComponent<MotorcyclesAtlasManager>();

		Oval();
		var riders = new Motorcycle[4];
		for (int i = 0; i < 4; i++) riders[i] = Rider(i);

		audio.audioSourcesBegin = new AudioSource[4];
		audio.audioSourcesLoop = new AudioSource[4];
		audio.audioSourcesDirt = new AudioSource[4];
		audio.audioSourcesCrash = new AudioSource[4];
		audio.audioSourcesCrashBand = new AudioSource[4];
		var dirt = Clip("Dirt", 3f);
		for (int i = 0; i < 4; i++)
		{
			audio.audioSourcesBegin[i] = Sound(Obj("EngineBegin" + (i + 1), audio.gameObject), null);
			audio.audioSourcesLoop[i] = Sound(Obj("EngineLoop" + (i + 1), audio.gameObject), null, true);
			// The dirt sources loop the dirt clip from load but at volume 0.
			audio.audioSourcesDirt[i] = Sound(Obj("Dirt" + (i + 1), audio.gameObject), dirt, true, true);
			audio.audioSourcesDirt[i].volume = 0f;
			// The crash sources live on the riders, so this lookup depends on the child names
			// Rider gives them.
			audio.audioSourcesCrash[i] = riders[i].transform.Find("AudioSourceCrash").GetComponent<AudioSource>();
			audio.audioSourcesCrashBand[i] = riders[i].transform.Find("AudioSourceCrashBand").GetComponent<AudioSource>();
		}
		audio.startBegin = Clip("IdleBegin", 0.5f);
		audio.startLoop = Clip("IdleLoop", 1f);
		audio.runBegin = Clip("RunBegin", 0.6f);
		audio.runLoop = Clip("RunLoop", 1f);
		audio.tapeClip = Clip("Tape", 1f);
		audio.motorcycleCrashClips = new AudioClip[] { Clip("Crash1", 0.5f), Clip("Crash2", 0.6f) };
		audio.bandCrashClips = new AudioClip[] { Clip("BandCrash1", 0.5f), Clip("BandCrash2", 0.4f) };
		audio.applause = Sound(Obj("Applause", audio.gameObject), Clip("Applause", 6f));
		audio.tape = Sound(Obj("Tape", audio.gameObject), audio.tapeClip);
		audio.velocityPitch = Curve(0, 0.8f, 5, 1.6f);

		atlas.redMotorcycle = riders[0];
		atlas.blueMotorcycle = riders[1];
		atlas.whiteMotorcycle = riders[2];
		atlas.yellowMotorcycle = riders[3];
		// The Pawn child's renderer is the rider's visible art, found by the name Rider gives it.
		atlas.redMotorcycleRenderer = riders[0].transform.Find("Pawn").GetComponent<MeshRenderer>();
		atlas.blueMotorcycleRenderer = riders[1].transform.Find("Pawn").GetComponent<MeshRenderer>();
		atlas.whiteMotorcycleRenderer = riders[2].transform.Find("Pawn").GetComponent<MeshRenderer>();
		atlas.yellowMotorcycleRenderer = riders[3].transform.Find("Pawn").GetComponent<MeshRenderer>();

		var race = Obj("RaceControl").AddComponent<RaceControl>();
		race.motorcycles = Array.ConvertAll(riders, r => r.transform);

		// y = -(1.5 + 2.9) / 2 = -2.2, the middle of the start straight. The line is scaled to 1.4
		// tall, the track's width, and stands at x -1, just ahead of the riders at -1.3.
		var startLine = Obj("StartLine", null, -1f, -(InnerRadius + OuterRadius) / 2, 0.5f);
		startLine.transform.localScale = new Vector3(0.1f, OuterRadius - InnerRadius, 1);
		Art(startLine, "Tape");
		startLine.AddComponent<StartLine>();

		var display = Obj("Display", null, 0, 0.5f, 0.5f);
		Art(display, "DisplayBlank");
		// The materials follow DisplayImage's order, Start to Finish, since Display indexes images
		// by the enum value.
		display.AddComponent<Display>().images = Array.ConvertAll(new[] { "Start", "LapsLeft3", "LapsLeft2", "LapsLeft1", "Finish" }, n => new Material("Display" + n));

		ResultsBoard();
		Label("HeatLabel", null, 0, -0.5f, "", false).gameObject.AddComponent<HeatLabel>();

		var mainCurtain = Curtain<MenuCurtain>("Curtain");
		var pause = Curtain<MenuCurtainPause>("PauseCurtain");
		// The pause curtain moves from the curtain helper's z -5 to -3. Its buttons are children
		// and move with it.
		pause.transform.localPosition = new Vector3(0, 0, -3);
		pause.mainCurtain = mainCurtain;
		race.curtain = mainCurtain;
		Button("RetireButton", pause.gameObject, 0, 0.5f, "TRK_RETIRE").AddComponent<ButtonRetire>();
		Button("QuitRaceButton", pause.gameObject, 0, -0.5f, "TRK_QUIT").AddComponent<ButtonQuit>().mainCurtain = mainCurtain;
		// The pause button sits at x 0, y 3.5 and is clickable through its 0.6 square collider.
		var pauseButton = Obj("PauseButton", null, 0, 3.5f, -1);
		Art(pauseButton, "PauseButton");
		pauseButton.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.1f);
		pauseButton.AddComponent<ButtonPause>().pauseCurtain = pause;

		for (int i = 0; i < 4; i++)
		{
			// All four input buttons sit at the origin, scaled 2. Each has a glow child whose
			// material colour starts at alpha 0 and an index matching the rider colour.
			var input = Obj("InputButton" + (i + 1), null, 0, 0, -1);
			input.transform.localScale = new Vector3(2, 2, 1);
			Art(input, "InputButton" + colours[i]);
			input.AddComponent<BoxCollider>();
			Art(Obj("Glow", input), "InputGlow").sharedMaterial.color = new Color(1, 1, 1, 0);
			input.AddComponent<InputButton>().index = i;
		}
	}

	/// <summary>A riding line about the oval at that distance from the bends' centres, from the
	/// start straight on, counter-clockwise.</summary>
	static Vector2[] Line(float radius)
	{
		// Builds 24 points. For each side, three points lie on a straight at x -2, 0 and 2, then
		// nine go round a bend every 22.5 degrees from -90 to 90. With sign -1, the second pass
		// mirrors the first through the origin, so the top straight runs from x 2 to -2 and the
		// left bend runs top to bottom. For radius 2.2, the first point is (-2, -2.2) and the
		// right bend's k = 4 point is (5.2, 0).
		var points = new System.Collections.Generic.List<Vector2>();
		for (int side = 0; side < 2; side++)
		{
			float sign = side == 0 ? 1 : -1;
			for (int x = -2; x <= 2; x += 2) points.Add(new Vector2(sign * x, -sign * radius));
			for (int k = 0; k <= 8; k++)
			{
				double a = (-90 + 22.5 * k) * Math.PI / 180;
				points.Add(new Vector2(sign * (Half + radius * (float)Math.Cos(a)), sign * radius * (float)Math.Sin(a)));
			}
		}
		return points.ToArray();
	}

	static void Oval()
	{
		// width = 1.4 and middle = 2.2, so every checkpoint is 1.4 across the track and centred on
		// its middle line.
		float width = OuterRadius - InnerRadius, middle = (InnerRadius + OuterRadius) / 2;
		Art(Obj("Infield", null, 0, 0, 1), "Grass");
		// Six trigger boxes in riding order: end of the bottom straight (2.8, -2.2), right apex
		// (5.2, 0), top middle (0, 2.2), left apex (-5.2, 0), then (-2.5, -2.2) and (-1, -2.2) on
		// the start straight, the last at the start line's x.
		CheckPoint(1, Half - 0.2f, -middle, 0.2f, width);
		CheckPoint(2, Half + middle, 0, width, 0.2f);
		CheckPoint(3, 0, middle, 0.2f, width);
		CheckPoint(4, -Half - middle, 0, width, 0.2f);
		CheckPoint(5, -Half + 0.5f, -middle, 0.2f, width);
		CheckPoint(6, -1f, -middle, 0.2f, width);

		// A 6 by 3 box between x -3 and 3, plus radius-1.5 circles at x ±3, form the inner edge as
		// a stadium shape of radius InnerRadius.
		Obj("InnerBand").AddComponent<BoxCollider2D>().size = new Vector2(2 * Half, 2 * InnerRadius);
		Obj("InnerBandLeft", null, -Half).AddComponent<CircleCollider2D>().radius = InnerRadius;
		Obj("InnerBandRight", null, Half).AddComponent<CircleCollider2D>().radius = InnerRadius;
		// The straights' outer edges are boxes 0.2 thick centred at y ±3.0, so their inner faces
		// lie at ±2.9.
		Obj("OuterBandBottom", null, 0, -OuterRadius - 0.1f).AddComponent<BoxCollider2D>().size = new Vector2(2 * Half, 0.2f);
		Obj("OuterBandTop", null, 0, OuterRadius + 0.1f).AddComponent<BoxCollider2D>().size = new Vector2(2 * Half, 0.2f);
		// Each bend's outer edge is made of circles of radius 0.25 centred 3.15 from the bend
		// centre, so their inner sides reach 2.9. Steps of 7.5 degrees put the centres about 0.41
		// apart, less than the 0.5 diameter, so the circles overlap. k 0 to 24 go from -90 to 90
		// round the right bend, and k 25 to 48 from 97.5 to 270 round the left one.
		for (int k = 0; k <= 48; k++)
		{
			double a = (-90 + 7.5 * k) * Math.PI / 180;
			float r = OuterRadius + 0.25f;
			float sign = k <= 24 ? 1 : -1;
			Obj("OuterBand" + k, null, sign * Half + r * (float)Math.Cos(a), r * (float)Math.Sin(a)).AddComponent<CircleCollider2D>().radius = 0.25f;
		}
	}

	static void CheckPoint(int n, float x, float y, float w, float h)
	{
		var box = Obj("CheckPoint" + n, null, x, y).AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		// As triggers, the checkpoints report overlaps without pushing riders.
		box.isTrigger = true;
	}

	static Motorcycle Rider(int i)
	{
		// Four grid places abreast behind the start line, on the start straight, heading +x
		// (a rider's forward is its -up).
		var go = Obj("Motorcycle" + (i + 1), null, -1.3f, -InnerRadius - 0.2f - 0.33f * i);
		go.transform.localRotation = Quaternion.Euler(0, 0, 90);
		var body = go.AddComponent<Rigidbody2D>();
		body.mass = 1f;
		body.drag = 1.5f;
		body.angularDrag = 20f;
		body.inertia = 0.01f;
		go.AddComponent<CircleCollider2D>().radius = 0.14f;
		var moto = go.AddComponent<Motorcycle>();
		moto.throttleFactor = 7f;
		moto.torqueFactor = 0.08f;
		moto.throttleTurningFactor = 0.7f;
		moto.tiresFactor = 1f;
		moto.revTorqueFactor = 0.17f;
		moto.velocityForceCurve = Curve(0, 1, 10, 1);
		moto.angleTorqueCurve = Curve(-1, 1, 1, 1);
		moto.velocityTorqueCurve = Curve(0, 5, 10, 5);
		moto.angleRevTorqueCurve = Curve(-1, 1, 0.95f, 1, 1, 0.1f);
		moto.velocityRevTorqueCurve = Curve(0, 0, 1, 1);
		moto.angleTiresForseCurve = Curve(-1, 0, -0.6f, -20, 0.6f, 20, 1, 0);
		// The axes are Player1 to Player4, the names the host's hold and release commands set to 1
		// and 0.
		go.AddComponent<MotorcycleInput>().stringAxis = "Player" + (i + 1);
		go.AddComponent<MotorcycleAI>();
		go.AddComponent<MotorcycleDecal>();
		var dirt = Obj("Dirt", go);
		dirt.AddComponent<ParticleSystem>();
		// Track looks up Pawn, AudioSourceCrash and AudioSourceCrashBand by these names.
		Art(Obj("Pawn", go, 0, 0, -0.2f), colours[i] + "Motorcycle");
		Sound(Obj("AudioSourceCrash", go), null);
		Sound(Obj("AudioSourceCrashBand", go), null);
		return moto;
	}

	static void ResultsBoard()
	{
		var go = Obj("ResultsBoard", null, 0, 0, -2);
		var board = go.AddComponent<ResultsBoard>();
		board.backgroundRenderer = Art(Obj("ResultsBackground", go), "ResultsBackground");
		// Four rows at y 1.2, 0.4, -0.4 and -1.2; each row's icon and result text share its y.
		board.yTextsPositions = new float[] { 1.2f, 0.4f, -0.4f, -1.2f };
		board.iconsRenderers = new MeshRenderer[4];
		board.resultsRenderers = new MeshRenderer[4];
		for (int i = 0; i < 4; i++)
		{
			board.iconsRenderers[i] = Art(Obj("ResultIcon" + (i + 1), go, -1.5f, board.yTextsPositions[i], -0.1f), colours[i] + "Icon");
			board.resultsRenderers[i] = Label("Result" + (i + 1), go, 0.5f, board.yTextsPositions[i], "", false).GetComponent<MeshRenderer>();
		}
		board.teamResultsRenderers = new MeshRenderer[2];
		// Team results sit at y 0.8 and -0.8, right of the rider rows.
		for (int i = 0; i < 2; i++)
			board.teamResultsRenderers[i] = Label("TeamResult" + (i + 1), go, 2.5f, 0.8f - 1.6f * i, "", false).GetComponent<MeshRenderer>();
		board.anyKeyToContinue = Label("PressAnyKey", go, 0, -2.2f, "", false).GetComponent<MeshRenderer>();
	}
}
