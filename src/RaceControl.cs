/*
 * Runs one heat of a four-rider race and the results screen that follows it. Start places the
 * riders on the grid in this heat's order and gives each one human or AI control. CompleteRace,
 * Disqualify and Tape each close out one rider, and once all four are closed out FinishRace shows
 * the standings. It then waits for a click or key and reloads the scene for the next heat, or
 * returns to the menu after the last heat. Between some heats, ads are shown, and the
 * onVideoViewEvent callback then advances the heat in place of FinishRace.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceControl : MonoBehaviour
{
	/// <summary>
	/// Compared with GUIGlobals.heat to choose between quitting and continuing; it also matches the
	/// number of rows in startOrder.
	/// </summary>
	public const int heatsCount = 15;

	/// <summary>
	/// Holds a score as key and a rider index as value, so sorting by score still records which
	/// rider owns it.
	/// </summary>
	private class IntIntPair
	{
		public int key;
		public int value;

		public IntIntPair(int k, int v)
		{
			key = k;
			value = v;
		}
	}

	private class IntIntPairComparer : IComparer<IntIntPair>
	{
		/// <summary>
		/// Orders ascending by key alone; value plays no part.
		/// </summary>
		public int Compare(IntIntPair x, IntIntPair y)
		{
			if (x.key == y.key)
				return 0;
			else if (x.key > y.key)
				return 1;
			else
				return -1;
		}
	}

	public static RaceControl instance;

	public Menu curtain;

	/// <summary>
	/// One flag per rider, so a rider can be closed out only once.
	/// </summary>
	private bool[] finished;
	/// <summary>
	/// Counts every closed-out rider, however the rider was closed out; four ends the race.
	/// </summary>
	private int finishedCount;
	/// <summary>
	/// Counts real finishers only, so it gives both the placing and the points.
	/// </summary>
	private int atFinishCount;
	/// <summary>
	/// Next board slot for a taped or disqualified rider.
	/// </summary>
	private int disqTapeCount;
	
	public Transform[] motorcycles;
	private Vector3[] startingPositions;

	/// <summary>
	/// One row per heat, indexed by heat-1; column i names the rider placed on the i-th starting
	/// spot.
	/// </summary>
	private static int[,] startOrder = new int[,]{ { 1, 3, 0, 2 },
													{ 3, 0, 2, 1 },
													{ 0, 3, 1, 2 },
													{ 1, 3, 2, 0 },
													{ 1, 3, 0, 2 },
													{ 3, 0, 2, 1 },
													{ 0, 3, 1, 2 },
													{ 0, 2, 1, 3 },
													{ 2, 1, 3, 0 },
													{ 2, 0, 3, 1 },
													{ 1, 2, 0, 3 },
													{ 2, 1, 3, 0 },
													{ 1, 2, 0, 3 },
													{ 3, 0, 2, 1 },
													{ 0, 3, 1, 2 } };

	//for free version
	private static int heatsToAd = 0;

	void Awake ()
	{
		instance = this;
	}

	public int GetFinishedCount
	{
		get
		{ return finishedCount; }
	}

	/// <summary>
	/// The integer Range excludes its upper bound, so this yields 2, 3 or 4 heats.
	/// </summary>
	private void RandomizeHeatsToAd()
	{
		heatsToAd = Random.Range (2, 5);
	}

	void Start ()
	{
		finished = new bool[4];
		finishedCount = 0;

		atFinishCount = 0;
		disqTapeCount = 0;

		startingPositions = new Vector3[4];

		// All positions are captured first, because the next loop overwrites them while
		// reordering.
		for (int i = 0; i < 4; i++)
			startingPositions[i] = motorcycles[i].position;

		// Heat 1 row {1,3,0,2}: rider 1 takes rider 0's original spot, rider 3 takes rider 1's,
		// and so on.
		for (int i = 0; i < 4; i++)
			motorcycles[startOrder[GUIGlobals.heat-1,i]].position = startingPositions[i];

		// When null, the scene's existing Input/AI settings are kept.
		if (GUIGlobals.humanControlledPlayers != null)
		{
			for (int i = 0; i < 4; i++)
				if (GUIGlobals.humanControlledPlayers[i])
				{
					motorcycles[i].GetComponent<MotorcycleInput>().enabled = true;
					motorcycles[i].GetComponent<MotorcycleAI>().enabled = false;
				}
				else
				{
					motorcycles[i].GetComponent<MotorcycleInput>().enabled = false;
					motorcycles[i].GetComponent<MotorcycleAI>().enabled = true;
				}
		}

		// heatsToAd is static, so it survives the scene reload; it is only rerolled once it has
		// reached zero.
		if (!GUIGlobals.fullVersion && heatsToAd == 0)
			RandomizeHeatsToAd ();

	}

	public void CompleteRace (int index, float time)
	{
		// The first arrival triggers the applause and the board fade-in.
		if (atFinishCount == 0)
		{
			AudioManager.instance.ApplausePlay();
			ResultsBoard.instance.FadeIn();
		}

		if (!finished[index])
		{
			finished[index] = true;
			ResultsBoard.instance.ShowResult(index, time, atFinishCount);
			// The 1st finisher earns 3, then 2, 1, 0; taped and disqualified riders earn nothing
			// and do not push later finishers down.
			GUIGlobals.scores[index] += 3-atFinishCount;
			// Riders 0 and 1 score for team 0, riders 2 and 3 for team 1.
			if (!GUIGlobals.individual)
				GUIGlobals.teamScores[index/2] += 3-atFinishCount;

			finishedCount++;
			atFinishCount++;
		}

		// Any of the three close-out methods can be the one that reaches four.
		if (finishedCount == 4)
			StartCoroutine(FinishRace());
	}

	public void Disqualify(int index)
	{
		if (!finished[index])
		{
			finished[index] = true;
			ResultsBoard.instance.ShowResultDisq(index, disqTapeCount);

			finishedCount++;
			disqTapeCount++;
		}

		if (finishedCount == 4)
			StartCoroutine(FinishRace());

	}

	/// <summary>
	/// Removes every Motorcycle in the scene and fades in the board; it does not change the
	/// counters here.
	/// </summary>
	public void DisqualifyRest()
	{
		Motorcycle[] motorcycles = (Motorcycle[]) GameObject.FindObjectsOfType(typeof(Motorcycle));
		foreach (Motorcycle m in motorcycles)
			m.Delete();

		ResultsBoard.instance.FadeIn();
	}

	public void Tape(int index)
	{
		if (!finished[index])
		{
			AudioManager.instance.PlayTapeSound();
			finished[index] = true;
			ResultsBoard.instance.ShowResultTape(index, disqTapeCount);

			finishedCount++;
			disqTapeCount++;
		}

		if (finishedCount == 4)
			StartCoroutine(FinishRace());

	}

	private IEnumerator FinishRace()
	{	
		// The banner stays up through the results screen and is removed before the curtain.
		AdMobAndroid.createBanner( "ca-app-pub-0000000000000000/0000000000", AdMobAndroidAd.SMART_BANNER, AdMobAdPlacement.BOTTOM_CENTER );	
		ButtonPause.instance.FadeOut();

		yield return new WaitForSeconds(2f);

		ResultsBoard.instance.HideResults();

		yield return new WaitForSeconds(0.66666f);

		if (GUIGlobals.individual)
		{
			List<IntIntPair> results = new List<IntIntPair>();
			results.Add(new IntIntPair(GUIGlobals.scores[0], 0));
			results.Add(new IntIntPair(GUIGlobals.scores[1], 1));
			results.Add(new IntIntPair(GUIGlobals.scores[2], 2));
			results.Add(new IntIntPair(GUIGlobals.scores[3], 3));
			
			results.Sort(new IntIntPairComparer());
			
			int[] sortedIndices = new int[4];
			// The list is in ascending order, so filling from the end gives descending order:
			// sortedIndices[0] is the leader.
			int j = 4;
			
			foreach (IntIntPair pair in results)
				sortedIndices[--j] = pair.value;
			
			ResultsBoard.instance.ShowOveralResults(sortedIndices[0], GUIGlobals.scores[sortedIndices[0]], sortedIndices[1], GUIGlobals.scores[sortedIndices[1]], sortedIndices[2], GUIGlobals.scores[sortedIndices[2]], sortedIndices[3], GUIGlobals.scores[sortedIndices[3]], false, 0, 0);
		}
		else
		{
			int[] sortedIndices = new int[4];
			int[] sortedScore = new int[2];

			// The leading team's riders are listed first, best rider first; teams that tie put
			// team 0 first, and riders who tie put the lower index first.
			if (GUIGlobals.teamScores[0] >= GUIGlobals.teamScores[1])
			{
				if (GUIGlobals.scores[0] >= GUIGlobals.scores[1])
				{
					sortedIndices[0] = 0;
					sortedIndices[1] = 1;
				}
				else
				{
					sortedIndices[0] = 1;
					sortedIndices[1] = 0;
				}

				if (GUIGlobals.scores[2] >= GUIGlobals.scores[3])
				{
					sortedIndices[2] = 2;
					sortedIndices[3] = 3;
				}
				else
				{
					sortedIndices[2] = 3;
					sortedIndices[3] = 2;
				}

				sortedScore[0] = GUIGlobals.teamScores[0];
				sortedScore[1] = GUIGlobals.teamScores[1];
			}
			else
			{
				if (GUIGlobals.scores[2] >= GUIGlobals.scores[3])
				{
					sortedIndices[0] = 2;
					sortedIndices[1] = 3;
				}
				else
				{
					sortedIndices[0] = 3;
					sortedIndices[1] = 2;
				}
				
				if (GUIGlobals.scores[0] >= GUIGlobals.scores[1])
				{
					sortedIndices[2] = 0;
					sortedIndices[3] = 1;
				}
				else
				{
					sortedIndices[2] = 1;
					sortedIndices[3] = 0;
				}
				
				sortedScore[0] = GUIGlobals.teamScores[1];
				sortedScore[1] = GUIGlobals.teamScores[0];
			}
			
			ResultsBoard.instance.ShowOveralResults(sortedIndices[0], GUIGlobals.scores[sortedIndices[0]], sortedIndices[1], GUIGlobals.scores[sortedIndices[1]], sortedIndices[2], GUIGlobals.scores[sortedIndices[2]], sortedIndices[3], GUIGlobals.scores[sortedIndices[3]], true, sortedScore[0], sortedScore[1]);
		}

		yield return new WaitForSeconds(2f);

		if (GUIGlobals.heat >= heatsCount) ResultsBoard.instance.ShowPressAnyKeyToQuit();
		else ResultsBoard.instance.ShowPressAnyKeyToContinue();

		// Waits one frame per pass; outside the full version, clicks in the bottom 100 pixels,
		// where the banner sits, are ignored.
		while(true)
		{
			if (Input.GetMouseButton(0) || Input.anyKeyDown) 
			{ if (Input.mousePosition.y > 100f || GUIGlobals.fullVersion) break; }
			yield return null;
		}

		AudioManager.instance.ApplauseFadeOut();
		AdMobAndroid.destroyBanner();
		
		curtain.Activate();
		yield return new WaitForSeconds(1f);

		if (GUIGlobals.heat >= heatsCount) Application.LoadLevel("Menu");
		else
		{
			if (!GUIGlobals.fullVersion)
			{
				// Counts down heats until the next ad.
				heatsToAd--;
				
				if (heatsToAd == 0 && Vungle.isAdvertAvailable())
				{
					// Pauses the game while the ad plays; onVideoViewEvent restores the time
					// scale.
					Time.timeScale = 0;
					
					int adsDisplayed = PlayerPrefs.GetInt("adsDisplayed", 0);
					adsDisplayed++;
					PlayerPrefs.SetInt("adsDisplayed", adsDisplayed);
					PlayerPrefs.Save();

					// Every third ad shown (the 3rd, 6th and so on) is the plain kind; the others
					// are incentivized.
					if (adsDisplayed % 3 == 0)
					{
						Vungle.displayAdvert(false);
					}
					else
					{
						Vungle.displayIncentivizedAdvert(true, SystemInfo.deviceUniqueIdentifier);
					}

					// The heat increment and the reload are left to onVideoViewEvent; heatsToAd
					// stays at 0, so Start rerolls it.
					yield break;
				}
				else
				{
					// With no ad available, the count is set back to 1 so the next heat tries
					// again.
					if (heatsToAd == 0)
						heatsToAd++;
				}
			}
			
			GUIGlobals.heat++;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}

	private void onVideoViewEvent(double watched, double length)
	{
		// Watched fraction; for example, 27 of 30 seconds gives 0.9, which counts as watched.
		double percentViewed = watched/length;
		
		if (percentViewed >= 0.9f)
		{
			GUIGlobals.adsWatched++;
			PlayerPrefs.SetInt("adsWatched", GUIGlobals.adsWatched);
			
			PlayerPrefs.Save();
		}
		
		Time.timeScale = 1;
		GUIGlobals.heat++;
		Application.LoadLevel(Application.loadedLevelName);
	}

	void OnEnable()
	{
		// Paired with OnDisable, so reloaded scenes do not leave stale handlers.
		Vungle.onAdViewedEvent += onVideoViewEvent;
	}

	void OnDisable()
	{
		Vungle.onAdViewedEvent -= onVideoViewEvent;
	}
}
