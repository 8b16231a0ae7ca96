/*
 * Checks single rules that the feature tests rest on: the ordering of standings, points and result
 * rows, checkpoint order, the touch button, start grids, slider steps, ad thresholds, the full
 * edition, speed clamping, sound fades and app pausing. Several tests skip the menus by loading
 * track 1 and calling RaceControl directly, after setting GUIGlobals or PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : World
{
	/// <summary>Ends a heat of track 1 at once, with these scores standing, and returns the riders
	/// in the order the standings list them.</summary>
	static int[] Standings(bool individual, int[] scores, int[] teamScores)
	{
		Engine.LoadScene("track 1");
		Wait(0.1f);
		GUIGlobals.individual = individual;
		GUIGlobals.scores = scores;
		GUIGlobals.teamScores = teamScores;
		for (int i = 0; i < 4; i++) RaceControl.instance.Disqualify(i);
		Wait(3f);
		// Disqualifying all four ends the heat; the order is read from the result icons' y,
		// highest first.
		return Enumerable.Range(0, 4).OrderByDescending(i => Find("ResultIcon" + (i + 1)).transform.localPosition.y).ToArray();
	}

	[Fact]
	public void StandingsOrder()
	{
		Menu();
		Assert.Equal(new[] { 1, 3, 0, 2 }, Standings(true, new[] { 4, 9, 1, 6 }, new[] { 0, 0 }));
		Assert.Equal(new[] { "9", "6", "4", "1" }, Rows());
		// With the teams tied 4-4, riders 0 and 1 come first though rider 2 has 5; within a team
		// the higher score comes first, with ties broken by index.
		Assert.Equal(new[] { 0, 1, 2, 3 }, Standings(false, new[] { 2, 2, 5, 1 }, new[] { 4, 4 }));
		Assert.Equal("4", Text("TeamResult1"));
		// The team of riders 2 and 3 leads with 5, and TeamResult1 shows the leading team's score.
		Assert.Equal(new[] { 2, 3, 1, 0 }, Standings(false, new[] { 1, 3, 2, 2 }, new[] { 4, 5 }));
		Assert.Equal("5", Text("TeamResult1"));
		Assert.Equal("4", Text("TeamResult2"));
	}

	[Fact]
	public void PointsByFinishingOrderAndNoTeamPointsInIndividualMode()
	{
		Menu();
		Engine.LoadScene("track 1");
		Wait(0.1f);
		foreach (int rider in new[] { 3, 1, 0, 2 }) RaceControl.instance.CompleteRace(rider, 30f);
		// The order 3, 1, 0, 2 gives 3, 2, 1, 0 points, so rider 0, in third, gets 1.
		Assert.Equal(new[] { 1, 2, 0, 3 }, GUIGlobals.scores);
		Assert.Equal(new[] { 0, 0 }, GUIGlobals.teamScores);
	}

	[Fact]
	public void ResultRowsFinishersFromTheTopOthersFromTheBottom()
	{
		Menu();
		Engine.LoadScene("track 1");
		Wait(0.1f);
		RaceControl race = RaceControl.instance;
		race.CompleteRace(2, 30f);
		race.Disqualify(1);
		race.Tape(0);
		race.CompleteRace(3, 31.5f);
		// Finishers fill rows from the top in order; disqualified rider 1 takes the bottom row,
		// then taped rider 0 the one above.
		Assert.Equal(new[] { "30.000 s", "31.500 s", "T", "X" }, Rows());
		Assert.Equal(new[] { 0, 0, 3, 2 }, GUIGlobals.scores);
		// Icon rows sit at 1.2, 0.4, -0.4 and -1.2 from the top.
		Assert.Equal(-1.2f, Find("ResultIcon2").transform.localPosition.y);
		Assert.Equal(-0.4f, Find("ResultIcon1").transform.localPosition.y);
	}

	[Fact]
	public void CheckpointsCountOnlyInOrder()
	{
		Heat();
		RunUntilStarted();
		Wait(0.6f);
		Transform rider = Find("Motorcycle2").transform;
		// With checkpoint 3 skipped, 4 to 6 count for nothing; three frames at each checkpoint let
		// the pass register.
		foreach (int checkPoint in new[] { 1, 2, 4, 5, 6 })
		{
			rider.position = Find("CheckPoint" + checkPoint).transform.position;
			Engine.RunFrames(3);
		}
		Assert.Equal("DisplayStart", Get<Renderer>("Display").sharedMaterial.name);
		foreach (int checkPoint in new[] { 3, 4, 5, 6 })
		{
			rider.position = Find("CheckPoint" + checkPoint).transform.position;
			Engine.RunFrames(3);
		}
		// Going on in order from 3 completes a lap, which shows three laps left.
		Assert.Equal("DisplayLapsLeft3", Get<Renderer>("Display").sharedMaterial.name);
	}

	[Fact]
	public void TheOnScreenButtonThrottlesItsRiderWhileTouched()
	{
		Heat(false, 0);
		RunUntilStarted();
		Engine.Touch("InputButton1");
		Wait(0.3f);
		Assert.True(Get<MotorcycleInput>("Motorcycle1").fromButton);
		Assert.Equal("RunBegin", Get<AudioSource>("EngineBegin1").clip.name);
		Assert.True(Visible("Glow"));
		Engine.Untouch();
		Wait(0.3f);
		Assert.False(Get<MotorcycleInput>("Motorcycle1").fromButton);
		Assert.False(Visible("Glow"));
	}

	[Fact]
	public void StartOrderOfAHeat()
	{
		Menu();
		GUIGlobals.heat = 3;
		Engine.LoadScene("track 1");
		Wait(0.1f);
		int[] order = { 0, 3, 1, 2 };
		// Heat 3's grid is riders 0, 3, 1, 2, 0.33 apart from -1.7, so rider 1, in third, sits at
		// -1.7 - 0.66 = -2.36.
		for (int place = 0; place < 4; place++)
			Assert.Equal(-1.7f - 0.33f * place, Find("Motorcycle" + (order[place] + 1)).transform.position.y, 3);
	}

	[Fact]
	public void SliderSnapsToTheNearestStep()
	{
		PlayerPrefs.SetInt("difficulty", 1);
		Menu();
		Click("OptionsButton");
		Transform knob = Find("DifficultyKnob").transform;
		Assert.Equal(0f, knob.localPosition.x, 3);
		// A 0.4 drag, under half of the 1.3 step, snaps back to x 0; a -0.9 drag lands nearer
		// -1.3, which is step 0.
		Engine.Drag("Difficulty", 0.4f);
		Wait(0.5f);
		Assert.Equal(0f, knob.localPosition.x, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("difficulty", -1));
		Engine.Drag("Difficulty", -0.9f);
		Wait(0.5f);
		Assert.Equal(-1.3f, knob.localPosition.x, 3);
		Assert.Equal(0, GUIGlobals.difficulty);
	}

	[Fact]
	public void AdsStillToWatchPerTrack()
	{
		PlayerPrefs.SetInt("adsWatched", 12);
		Menu();
		Click("PlayButton", "IndividualButton", "IndividualNext");
		Assert.False(Find("Track2").transform.Find("AdsLeftLabel").gameObject.activeSelf);
		// With 12 ads watched, track 2 (needing 10) is open, and track 3, needing 50, lacks 38.
		Assert.Equal("Watch 38 more ads\nto unlock", Find("Track3").transform.Find("AdsLeftLabel").GetComponent<TextMesh>().text);
		Assert.False(Engine.Click("Track3Button"));
		Assert.True(Engine.Click("Track2Button"));
	}

	[Fact]
	public void AnAdWatchedUnder90PercentDoesNotCountAndAMissingAdIsTriedAtTheNextHeat()
	{
		Heat();
		for (int i = 0; i < 4; i++)
		{
			Retire();
			Key(KeyCode.Space);
			Wait(1.2f);
		}
		Assert.Equal(5, GUIGlobals.heat);
		Vungle.MakeAdvertAvailable(true);
		Retire();
		Key(KeyCode.Space);
		Wait(1.2f);
		Assert.Contains(Engine.Printed, l => l.EndsWith("advert shown"));
		// 8.9 of 10 s is 89%, under 90%, so it is not counted, yet the next heat starts and time
		// runs again.
		Vungle.FinishAdvert(8.9, 10);
		Wait(0.1f);
		Assert.Equal(0, GUIGlobals.adsWatched);
		Assert.Equal(6, GUIGlobals.heat);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void FullEditionUnlocksEveryTrackAndHidesTheBuyButton()
	{
		Engine.LoadScene("Menu");
		Get<GUIGlobals>("GUIGlobals")._fullVersion = true;
		Wait(0.5f);
		Assert.Null(Find("BuyFullVersionButton"));
		Click("PlayButton", "IndividualButton", "IndividualNext");
		Assert.False(Find("Track4").transform.Find("AdsLeftLabel").gameObject.activeSelf);
		Assert.True(Engine.Click("Track4Button"));
	}

	[Fact]
	public void SpeedLevelsOutOfRangeAreClamped()
	{
		// A level above the top gives 1.5, and one below the bottom gives 1.
		SpeedManager.SetSpeed(7);
		Assert.Equal(1.5f, Time.timeScale);
		SpeedManager.SetSpeed(-3);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void SoundFadesStopAtZero()
	{
		Heat();
		AudioManager audio = AudioManager.instance;
		audio.MotorcycleFadeOut(1);
		audio.ApplausePlay();
		audio.ApplauseFadeOut();
		Wait(1.5f);
		// Fades stop at exactly 0; ResumeSound and a new ApplausePlay bring both back to the sound
		// volume.
		Assert.Equal(0f, Get<AudioSource>("EngineLoop2").volume);
		Assert.Equal(0f, Get<AudioSource>("Applause").volume);
		audio.ResumeSound();
		audio.ApplausePlay();
		Wait(0.5f);
		Assert.Equal(GUIGlobals.soundVolume, Get<AudioSource>("EngineLoop2").volume);
		Assert.Equal(GUIGlobals.soundVolume, Get<AudioSource>("Applause").volume);
	}

	[Fact]
	public void EscapeAndTheAppGoingToTheBackgroundPauseAndReturnQuitsToTheMenu()
	{
		Heat();
		Wait(6f);
		Engine.ApplicationPause(true);
		Wait(1f);
		// Back from the background, the race stays paused until Escape; a second Escape opens the
		// menu, where Return goes to the menu scene.
		Assert.Null(Find("Motorcycle1"));
		Engine.ApplicationPause(false);
		Wait(0.5f);
		Assert.Null(Find("Motorcycle1"));
		Key(KeyCode.Escape);
		Wait(0.5f);
		Assert.NotNull(Find("Motorcycle1"));
		Key(KeyCode.Escape);
		Wait(0.6f);
		Key(KeyCode.Return);
		Wait(1.1f);
		Assert.Equal("Menu", Application.loadedLevelName);
	}
}
