using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, run as the start joins it.</summary>
public class JobTests : World
{
	/// <summary>
	/// A result row's time is digits, a point, exactly three decimals and " s", as in "31.500 s".
	/// </summary>
	const string Time3 = @"^\d+\.\d{3} s$";

	/// <summary>
	/// sharedMaterial returns the renderer's own copy once one exists, so a copy's name is read
	/// too.
	/// </summary>
	static string Material(string name) { return Get<Renderer>(name).sharedMaterial.name; }

	[Fact]
	public void Splash()
	{
		Engine.LoadScene("Init");
		// The curtain is still hidden at 4.9 s and drawn by 5.4 s; the scene changes from Init to
		// Menu between 5.4 and 7.1 s.
		Wait(4.9f);
		Assert.False(Visible("Curtain"));
		Wait(0.5f);
		Assert.True(Visible("Curtain"));
		Assert.Equal("Init", Application.loadedLevelName);
		Wait(1.7f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void MenuNavigation()
	{
		Menu();
		Click("PlayButton");
		Assert.Null(Find("MainMenu"));
		Assert.True(Visible("IndividualButton"));
		Key(KeyCode.Escape);
		Wait(0.5f);
		Assert.Null(Find("ModeMenu"));
		Assert.True(Visible("PlayButton"));
		// Back while the main menu is still fading out: it fades in and stays.
		Assert.True(Engine.Click("PlayButton"));
		Assert.True(Engine.Click("ModeBack"));
		Wait(1f);
		Assert.True(Visible("PlayButton"));
	}

	[Fact]
	public void IndividualOrTeam()
	{
		Menu();
		Click("PlayButton", "TeamButton");
		Assert.False(GUIGlobals.individual);
		Click("TeamNext", "TrackBack");
		Assert.NotNull(Find("TeamMenu"));
		Click("TeamNext", "Track1Button");
		Wait(1.1f);
		// The order 2, 0, 3, 1 scores 3, 2, 1, 0; {2, 4} comes out only with riders 0 and 1 as one
		// team (2 + 0) and riders 2 and 3 as the other (3 + 1).
		foreach (int rider in new[] { 2, 0, 3, 1 }) RaceControl.instance.CompleteRace(rider, 30f);
		Assert.Equal(new[] { 2, 4 }, GUIGlobals.teamScores);
	}

	[Fact]
	public void PlayerOrCpuPerRider()
	{
		Menu();
		Click("PlayButton", "IndividualButton", "IndividualPlayer2");
		Assert.Equal("Player", Text("IndividualPlayer2Label"));
		Engine.Reset();
		Menu();
		Click("PlayButton", "IndividualButton");
		Assert.Equal("Player", Text("IndividualPlayer2Label"));
		Assert.Equal("CPU", Text("IndividualPlayer3Label"));
		Click("IndividualNext", "Track1Button");
		Wait(1.1f);
		// Motorcycle2 is the rider switched to Player: input on, AI off and an on-screen button;
		// CPU rider Motorcycle3 is the reverse.
		Assert.True(Get<MotorcycleInput>("Motorcycle2").enabled);
		Assert.False(Get<MotorcycleAI>("Motorcycle2").enabled);
		Assert.NotNull(Find("InputButton2"));
		Assert.True(Get<MotorcycleAI>("Motorcycle3").enabled);
		Assert.False(Get<MotorcycleInput>("Motorcycle3").enabled);
		Assert.Null(Find("InputButton3"));
	}

	[Fact]
	public void TrailsOption()
	{
		Menu();
		Click("OptionsButton", "TrailsButton");
		Assert.Equal("Disabled", Text("TrailsValue"));
		Engine.Reset();
		Menu();
		Click("OptionsButton");
		Assert.Equal("Disabled", Text("TrailsValue"));
		Heat();
		Wait(7f);
		// DrawMesh only counts calls here, so zero after 7 s of racing means nothing was drawn
		// with trails off; CpuRiders expects a count with the default.
		Assert.Equal("drawn 0 meshes", Engine.Show().Last());
	}

	[Fact]
	public void Difficulty()
	{
		Menu();
		Click("OptionsButton");
		// Knob steps are 1.3 apart (see SliderSnapsToTheNearestStep), so this drag goes one step
		// up, to the saved 2.
		Engine.Drag("Difficulty", 1.3f);
		Wait(0.5f);
		Assert.Equal(2, PlayerPrefs.GetInt("difficulty", 0));
		Heat();
		// The AI's line is a private field read by reflection; it must match targetsHard in length
		// and lie within 0.08 of each point.
		var targets = (Vector2[])typeof(MotorcycleAI).GetField("targets", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Get<MotorcycleAI>("Motorcycle1"));
		Vector2[] hard = AIManager.instance.targetsHard;
		Assert.Equal(hard.Length, targets.Length);
		for (int i = 0; i < hard.Length; i++) Assert.True(Vector2.Distance(hard[i], targets[i]) <= 0.08f);
	}

	[Fact]
	public void GameSpeed()
	{
		Menu();
		Click("OptionsButton");
		Engine.Drag("Speed", 1.3f);
		Assert.Equal(1.5f, Time.timeScale);
		Assert.Equal(2, PlayerPrefs.GetInt("speed", 0));
		Time.timeScale = 1f;
		Heat();
		Assert.Equal(1.5f, Time.timeScale);
	}

	[Fact]
	public void SoundVolume()
	{
		Menu();
		Click("OptionsButton");
		Engine.Drag("SoundVolume", -0.65f);
		float volume = PlayerPrefs.GetFloat("sound_volume", 0f);
		Assert.Equal(0.25f, volume, 2);
		// The saved volume must reach each sound made later: clicks now, the track loader once a
		// track is picked, and an engine loop once the heat loads.
		Assert.Equal(volume, Get<AudioSource>("ClickManager").volume);
		Click("OptionsBack", "PlayButton", "IndividualButton", "IndividualNext", "Track1Button");
		Assert.Equal(volume, Get<AudioSource>("TrackLoader").volume);
		Wait(1.1f);
		Assert.Equal(volume, Get<AudioSource>("EngineLoop1").volume);
	}

	[Fact]
	public void MusicVolume()
	{
		Menu();
		Click("OptionsButton");
		Engine.Drag("MusicVolume", 1.3f);
		Assert.Equal(1f, Get<AudioSource>("BGMManager").volume, 3);
		Assert.Equal(1f, PlayerPrefs.GetFloat("music_volume", 0f), 3);
	}

	[Fact]
	public void Translations()
	{
		string lang = Environment.GetEnvironmentVariable("LANG");
		// LANG is Danish only while the menu first loads and is restored in finally; language 1
		// must then be stored.
		Environment.SetEnvironmentVariable("LANG", "da_DK.UTF-8");
		try { Menu(); }
		finally { Environment.SetEnvironmentVariable("LANG", lang); }
		Assert.Equal(1, PlayerPrefs.GetInt("language", -1));
		Assert.Equal("Play", Text("PlayButtonLabel"));
		// After NextLanguage on this two-column table, the label and its shadow copy both show the
		// Danish text, so labels already on screen are refreshed.
		LanguageManager.ReloadLanguageFile(new TextAsset("key;English;Dansk\nUI_PLAY;Play;Spil"));
		LanguageManager.NextLanguage();
		Assert.Equal("Spil", Text("PlayButtonLabel"));
		Assert.Equal("Spil", Text("PlayButtonLabel (shadow)"));
	}

	[Fact]
	public void HowToPlay()
	{
		Menu();
		Click("HowToPlayButton");
		Assert.Equal(LanguageManager.GetString("HINT_THROTTLE"), Text("HintText"));
		Click("NextHintButton");
		Wait(0.5f);
		Assert.Equal(LanguageManager.GetString("HINT_TURN"), Text("HintText"));
		Assert.Equal("HintTurn", Material("HintIcon"));
		// Three more presses lead back to the main menu; reopening starts at the first hint's
		// icon.
		for (int i = 0; i < 3; i++)
		{
			Click("NextHintButton");
			Wait(0.5f);
		}
		Assert.NotNull(Find("MainMenu"));
		Click("HowToPlayButton");
		Assert.Equal("HintThrottle", Material("HintIcon"));
	}

	[Fact]
	public void Credits()
	{
		Menu();
		Click("CreditsButton");
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "credits.txt")), Text("CreditsText"));
		Transform credits = Find("CreditsText").transform;
		float y = credits.localPosition.y;
		Wait(2f);
		// The text has risen 1 unit in 2 s, 0.5 a second, compared to one decimal; by 17 s it is
		// lower again, and reopening puts it back at the start.
		Assert.Equal(y + 1f, credits.localPosition.y, 1);
		Wait(15f);
		Assert.True(credits.localPosition.y < y + 1f);
		Click("CreditsBack", "CreditsButton");
		Assert.Equal(y, credits.localPosition.y, 1);
	}

	[Fact]
	public void TrackSelect()
	{
		Menu();
		Click("PlayButton", "IndividualButton", "IndividualNext");
		// Track 2 is locked with no ads watched: the click does nothing and the label asks for 10.
		Assert.False(Engine.Click("Track2Button"));
		Assert.Equal("Watch 10 more ads\nto unlock", Find("Track2").transform.Find("AdsLeftLabel").GetComponent<TextMesh>().text);
		Assert.True(Engine.Click("Track1Button"));
		Assert.NotNull(Find("Curtain"));
		Assert.True(Get<AudioSource>("TrackLoader").isPlaying);
		Wait(1.4f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Wait(0.2f);
		Assert.Equal("track 1", Application.loadedLevelName);
		Assert.Equal("InGameMusic", Get<AudioSource>("BGMManager").clip.name);
	}

	[Fact]
	public void BuyFullVersion()
	{
		Menu();
		Transform button = Find("BuyFullVersionButton").transform;
		float scale = button.localScale.x;
		Wait(0.2f);
		Assert.NotEqual(scale, button.localScale.x);
		Assert.InRange(button.localScale.x, 0.9f, 1.1f);
		Click("BuyFullVersionButton");
		Assert.Contains(Engine.Printed, l => l.StartsWith("open URL https://play.google.com/store/apps/details?id="));
	}

	[Fact]
	public void QuitGame()
	{
		Menu();
		Assert.True(Engine.Click("QuitButton"));
		Assert.NotNull(Find("Curtain"));
		// Quitting waits for the curtain: the quit is not called at once but is by 0.6 s, and
		// Escape in the main menu does the same.
		Assert.False(Engine.QuitCalled);
		Wait(0.6f);
		Assert.True(Engine.QuitCalled);
		Engine.Reset();
		Menu();
		Key(KeyCode.Escape);
		Wait(0.6f);
		Assert.True(Engine.QuitCalled);
	}

	[Fact]
	public void HeatStartAndFalseStart()
	{
		Heat(false, 0);
		Engine.SetAxis("Player1", 1f);
		Wait(0.5f);
		Engine.SetAxis("Player1", 0f);
		Assert.True(Get<AudioSource>("Tape").isPlaying);
		Assert.Null(Find("Motorcycle1"));
		// Rider index 0, the only human, throttled before the start, so it is taken off and listed
		// as T on the bottom row.
		Assert.Equal("T", Text("Result4"));
		Assert.Equal("DisplayBlank", Material("Display"));
		RunUntilStarted();
		Assert.InRange(StartLine.instance.GetTimeCounter(), 3f, 5.05f);
		Assert.False(Get<Renderer>("StartLine").enabled);
		Assert.Equal("DisplayStart", Material("Display"));
	}

	/// <summary>Holds the throttle while the nearest point of the riding line ahead lies to the left;
	/// with none ahead, while outside the line.</summary>
	static bool Steer(Transform rider)
	{
		Vector2 p = rider.position, forward = -(Vector2)rider.up;
		Vector2 next = Vector2.zero;
		foreach (Vector2 t in AIManager.instance.targetsMedium)
		{
			Vector2 d = t - p;
			// Candidates lie more than 1 unit away and within about 41 degrees of forward (cosine
			// 0.75); the closest one wins.
			if (d.magnitude > 1f && (next.magnitude == 0f || d.magnitude < next.magnitude) && Vector2.Dot(d.normalized, forward) > 0.75f) next = d;
		}
		// The cross product is |next| times the sine of the angle from forward, positive to the
		// left; throttle when it is above 0.1 |next|, about 5.7 degrees. Forward (0, 1) and next
		// (-1, 1) give 1 > 0.14, so throttle.
		if (next.magnitude > 0f) return forward.x * next.y - forward.y * next.x > 0.1f * next.magnitude;
		float half = Scenes.Half;
		// This is the distance from the segment with x in [-half, half] and y 0: |y| beside it,
		// otherwise the distance to its nearer end; throttle beyond 2.2. p = (half + 1, 2) gives
		// |(1, 2)| = 2.24, so throttle.
		return (Math.Abs(p.x) <= half ? Math.Abs(p.y) : new Vector2(Math.Abs(p.x) - half, p.y).magnitude) > 2.2f;
	}

	[Fact]
	public void HumanRider()
	{
		Heat(false, 0);
		RunUntilStarted();
		Transform rider = Find("Motorcycle1").transform;
		Engine.SetAxis("Player1", 1f);
		Engine.RunFrames(2);
		Assert.Equal("RunBegin", Get<AudioSource>("EngineBegin1").clip.name);
		var shown = new HashSet<string>();
		// The loop runs at most 3600 frames, 60 s as RunUntil counts them, and ends once the
		// rider's object is gone.
		for (int f = 0; f < 60 * 60 && rider; f++)
		{
			Engine.SetAxis("Player1", Steer(rider) ? 1f : 0f);
			Engine.RunFrames(1);
			shown.Add(Material("Display"));
		}
		Engine.SetAxis("Player1", 0f);
		Assert.Null(Find("Motorcycle1"));
		// The three laps-left frames and the finish frame must each have been seen on the display.
		Assert.Subset(shown, new HashSet<string> { "DisplayLapsLeft3", "DisplayLapsLeft2", "DisplayLapsLeft1", "DisplayFinish" });
		// A winner's 3 points give row 0, so its time is in Result1 and its icon at
		// yTextsPositions[0].
		int row = 3 - GUIGlobals.scores[0];
		Assert.Matches(Time3, Text("Result" + (row + 1)));
		Assert.Equal(ResultsBoard.instance.yTextsPositions[row], Find("ResultIcon1").transform.localPosition.y);
		Assert.True(Get<AudioSource>("Applause").isPlaying);
	}

	[Fact]
	public void CpuRiders()
	{
		Heat();
		RunUntilStarted();
		Wait(0.6f);
		// Put on the back straight, past its waypoint: it steers by the next one ahead, which lies
		// on its outer side, so it doesn't turn.
		Transform rider = Find("Motorcycle1").transform;
		Rigidbody2D body = rider.GetComponent<Rigidbody2D>();
		Vector3 place = rider.position;
		Quaternion heading = rider.localRotation;
		Vector2 speed = body.velocity;
		// A rotation of -90 about z turns up to (1, 0), so forward is (-1, 0), along the velocity.
		rider.position = new Vector3(-0.5f, 1.9f, 0);
		rider.localRotation = Quaternion.Euler(0, 0, -90);
		body.velocity = new Vector2(-3f, 0);
		Engine.RunFrames(1);
		Assert.False(rider.GetComponent<Motorcycle>().input);
		rider.position = place;
		rider.localRotation = heading;
		body.velocity = speed;
		Wait(7f);
		Assert.NotEqual("drawn 0 meshes", Engine.Show().Last());
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<Motorcycle>().Length == 0, 45f);
		Assert.All(Rows(), r => Assert.Matches(Time3, r));
	}

	[Fact]
	public void NonStartersAndStuckRiders()
	{
		Heat(false, 0, 1);
		RunUntilStarted();
		Engine.SetAxis("Player2", 1f);
		Engine.RunFrames(2);
		Engine.SetAxis("Player2", 0f);
		Wait(1f);
		Transform stuck = Find("Motorcycle2").transform;
		// Stopped at (0, -2.84) with rotation 0, its dotted speed must drop below -1 within 1.5 s
		// and rise above 1 0.9 s later.
		stuck.position = new Vector3(0, -2.84f, 0);
		stuck.localRotation = Quaternion.Euler(0, 0, 0);
		stuck.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Motorcycle rider = stuck.GetComponent<Motorcycle>();
		Wait(1.5f);
		Assert.True(rider.GetDottedSpeed() < -1f);
		Wait(0.9f);
		Assert.True(rider.GetDottedSpeed() > 1f);
		// Rider index 0, which never throttled, is removed within 15 s and listed as X on the
		// bottom row.
		RunUntil(() => Find("Motorcycle1") == null, 15f);
		Assert.Equal("X", Text("Result4"));
	}

	[Fact]
	public void RaceFeedback()
	{
		Heat();
		// 720 / 1280 * 7 = 3.9375.
		Assert.Equal(720f / 1280f * 7f, Camera.main.orthographicSize, 3);
		Assert.Equal("Heat 1/15", Text("HeatLabel"));
		Wait(7f);
		Renderer pawn = Find("Motorcycle1").transform.Find("Pawn").GetComponent<Renderer>();
		// The texture offset is the pawn's animation frame and must move within 0.1 s.
		Vector2 frame = pawn.material.mainTextureOffset;
		Wait(0.1f);
		Assert.NotEqual(frame, pawn.material.mainTextureOffset);
		Assert.True(Get<AudioSource>("EngineLoop1").pitch > 1f);
		Assert.True(Find("Motorcycle1").transform.Find("Dirt").GetComponent<ParticleSystem>().emissionRate > 0f);
		// Motorcycle2 moves down at 3 from y -2.7; riders 3 and 4 start 0.3 apart, closing at 4,
		// and meet in about 0.075 s, inside the 0.1 s wait.
		Get<Rigidbody2D>("Motorcycle2").transform.position = new Vector3(0, -2.7f, 0);
		Get<Rigidbody2D>("Motorcycle2").velocity = new Vector2(0, -3f);
		Find("Motorcycle3").transform.position = new Vector3(0, 2.2f, 0);
		Find("Motorcycle4").transform.position = new Vector3(0.3f, 2.2f, 0);
		Get<Rigidbody2D>("Motorcycle3").velocity = new Vector2(2f, 0);
		Get<Rigidbody2D>("Motorcycle4").velocity = new Vector2(-2f, 0);
		Wait(0.1f);
		Assert.True(Find("Motorcycle2").transform.Find("AudioSourceCrashBand").GetComponent<AudioSource>().isPlaying);
		Assert.True(Find("Motorcycle3").transform.Find("AudioSourceCrash").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void Pause()
	{
		Heat();
		Wait(6f);
		Transform rider = Find("Motorcycle2").transform;
		Click("PauseButton");
		Wait(1f);
		Assert.True(Visible("PauseCurtain"));
		// While paused, Find no longer gives the rider and its engine sound is at 0.
		Assert.Null(Find("Motorcycle2"));
		Assert.Equal(0f, Get<AudioSource>("EngineLoop2").volume);
		Vector3 frozen = rider.position;
		Vector2 speed = rider.GetComponent<Rigidbody2D>().velocity;
		Assert.True(speed.magnitude > 1f);
		Wait(1f);
		Assert.Equal(frozen, rider.position);
		Assert.True(Engine.Click("PauseButton"));
		Assert.NotNull(Find("Motorcycle2"));
		Assert.Equal(speed, rider.GetComponent<Rigidbody2D>().velocity);
		Assert.Equal(GUIGlobals.soundVolume, Get<AudioSource>("EngineLoop2").volume);
		// Resumed while the sound is still fading out: it stays restored.
		Wait(0.5f);
		Click("PauseButton");
		Wait(0.1f);
		Assert.True(Engine.Click("PauseButton"));
		Wait(1f);
		Assert.Equal(GUIGlobals.soundVolume, Get<AudioSource>("EngineLoop2").volume);
	}

	[Fact]
	public void RetireAndQuitRace()
	{
		Heat();
		Wait(6f);
		Key(KeyCode.Escape);
		Wait(0.6f);
		Click("RetireButton");
		Assert.Equal(new[] { "X", "X", "X", "X" }, Rows());
		Assert.Equal(4, RaceControl.instance.GetFinishedCount);
		Engine.LoadScene("track 1");
		Wait(1f);
		Key(KeyCode.Escape);
		Wait(0.6f);
		Click("QuitRaceButton");
		Wait(0.6f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void HeatsAndStandings()
	{
		Heat();
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<Motorcycle>().Length == 0, 45f);
		Wait(5f);
		// The rows read 3, 2, 1, 0 points, and the winner's icon sits at 1.2, the top row.
		Assert.Equal(new[] { "3", "2", "1", "0" }, Rows());
		int winner = Array.IndexOf(GUIGlobals.scores, 3);
		Assert.Equal(1.2f, Find("ResultIcon" + (winner + 1)).transform.localPosition.y);
		Assert.Equal("Press any key for the next heat", Text("PressAnyKey"));
		Key(KeyCode.Space);
		Wait(1.2f);
		Assert.Equal("Heat 2/15", Text("HeatLabel"));
		Assert.Equal(-1.7f, Find("Motorcycle4").transform.position.y, 2);
		// With the heat set to 15, the retired heat is the last one, so the prompt leads to the
		// menu.
		GUIGlobals.heat = 15;
		Retire();
		Assert.Equal("Press any key to return to the menu", Text("PressAnyKey"));
		Key(KeyCode.Space);
		Wait(1.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void FreeEditionAds()
	{
		Heat();
		Retire();
		Assert.Contains("ad: banner shown", Engine.Printed);
		Vungle.MakeAdvertAvailable(true);
		// This runs up to four heats until an advert shows; the banner comes off for it and time
		// stops.
		for (int i = 0; i < 4 && !Engine.Printed.Any(l => l.EndsWith("advert shown")); i++)
		{
			if (i > 0) Retire();
			Key(KeyCode.Space);
			Wait(1.2f);
		}
		Assert.Contains("ad: banner removed", Engine.Printed);
		Assert.Contains(Engine.Printed, l => l.EndsWith("advert shown"));
		Assert.Equal(0f, Time.timeScale);
		int heat = GUIGlobals.heat;
		// 9.5 of 10 s is 95%, so it counts: the count is saved and the next heat starts.
		Vungle.FinishAdvert(9.5, 10);
		Wait(0.1f);
		Assert.Equal(1, GUIGlobals.adsWatched);
		Assert.Equal(1, PlayerPrefs.GetInt("adsWatched", 0));
		Assert.Equal(heat + 1, GUIGlobals.heat);
		Assert.Equal("Heat " + (heat + 1) + "/15", Text("HeatLabel"));
	}

	[Fact]
	public void MusicAndClicks()
	{
		Menu();
		AudioSource music = Get<AudioSource>("BGMManager");
		Assert.Equal("MenuMusic", music.clip.name);
		Assert.True(Engine.Click("PlayButton"));
		Assert.True(Get<AudioSource>("ClickManager").isPlaying);
		Wait(0.5f);
		Click("IndividualButton", "IndividualNext", "Track1Button");
		Wait(1.1f);
		Assert.Equal("InGameMusic", music.clip.name);
		float time = music.time;
		Retire();
		Key(KeyCode.Space);
		Wait(1.5f);
		Assert.Equal("InGameMusic", music.clip.name);
		// The in-game music plays on across heats; back in the menu, the menu music returns with a
		// single BGMManager.
		Assert.True(music.time > time);
		Key(KeyCode.Escape);
		Wait(0.6f);
		Click("QuitRaceButton");
		Wait(0.6f);
		Assert.Equal("MenuMusic", music.clip.name);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<BGMManager>());
	}
}
