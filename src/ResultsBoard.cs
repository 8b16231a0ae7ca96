/*
 * Runs a results board in Unity: at start it hides its icons, row texts, team totals, background
 * and prompt, then each Show method places a player icon at a row height, writes that row's text
 * and fades both in. Row texts are localized through LanguageManager, and each one refreshes its
 * LabelShadow after the text changes. Every fade coroutine waits until FadeIn has set fadedIn, so
 * anything shown earlier stays hidden until the board itself starts to appear.
 */
using UnityEngine;
using System.Collections;

public class ResultsBoard : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; if several boards exist, the last one to wake is the one referenced here.
	/// </summary>
	public static ResultsBoard instance;
	public MeshRenderer[] iconsRenderers;
	/// <summary>
	/// Built in Start to match iconsRenderers slot for slot, so the Show methods fail if they are
	/// called before Start has run.
	/// </summary>
	Transform[] iconsTransforms;
	public MeshRenderer[] resultsRenderers;
	public MeshRenderer[] teamResultsRenderers;
	public MeshRenderer backgroundRenderer;
	/// <summary>
	/// Row heights indexed by row number; ShowOveralResults reads rows 0 to 3, so at least four
	/// entries are needed.
	/// </summary>
	public float[] yTextsPositions;
	public MeshRenderer anyKeyToContinue;

	/// <summary>
	/// Gate checked by both fade coroutines; only Start sets it back to false.
	/// </summary>
	bool fadedIn;
	
	/// <summary>
	/// Alpha change per second, so at 5.0 a full fade lasts about 0.2 seconds.
	/// </summary>
	public float speed = 5.0f;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		iconsTransforms = new Transform[iconsRenderers.Length];

		int i =0;
		foreach(var item in iconsRenderers)
			iconsTransforms[i++] = item.transform;

		foreach(var item in iconsRenderers)
			SetObjectAlpha(item, 0.0f);

		foreach(var item in resultsRenderers)
			SetObjectAlpha(item, 0.0f);

		foreach(var item in teamResultsRenderers)
			SetObjectAlpha(item, 0.0f);

		SetObjectAlpha(backgroundRenderer, 0.0f);
		
		SetObjectAlpha(anyKeyToContinue, 0.0f);
		
		fadedIn = false;
	}

	void SetObjectAlpha(MeshRenderer rend, float alp)
	{
		// Going through rend.material gives the renderer its own material instance in Unity, so
		// fading one object leaves others that share the asset unchanged.
		Color c = rend.material.color;
		c.a = alp;
		rend.material.color = c;
	}

	/// <summary>
	/// index picks the icon and position picks the row; a time of 12.3456 is written as "12.346"
	/// followed by the localized seconds suffix.
	/// </summary>
	public void ShowResult(int index, float time, int position)
	{
		Vector3 pos = iconsTransforms[index].localPosition;
		pos.y = yTextsPositions[position];
		iconsTransforms[index].localPosition = pos;

		resultsRenderers[position].GetComponent<TextMesh>().text = time.ToString("F3") + " " + LanguageManager.GetString("TRK_SEC");
		resultsRenderers[position].GetComponent<LabelShadow>().UpdateShadow();

		StartCoroutine(FadeInObject(iconsRenderers[index]));
		StartCoroutine(FadeInObject(resultsRenderers[position]));
	}

	public void ShowResultDisq(int index, int disqTapeBefore)
	{
		Vector3 pos = iconsTransforms[index].localPosition;
		// Disqualified entries fill rows from the bottom: disqTapeBefore 0 gives row 3 and 1 gives
		// row 2, and values above 3 give a negative index.
		pos.y = yTextsPositions[3-disqTapeBefore];
		iconsTransforms[index].localPosition = pos;

		resultsRenderers[3 - disqTapeBefore].GetComponent<TextMesh>().text = LanguageManager.GetString("TRK_DISQ_CHARACTER");
		resultsRenderers[3 - disqTapeBefore].GetComponent<LabelShadow>().UpdateShadow();

		StartCoroutine(FadeInObject(iconsRenderers[index]));
		StartCoroutine(FadeInObject(resultsRenderers[3 - disqTapeBefore]));
	}

	/// <summary>
	/// Same row placement as ShowResultDisq, with the tape text instead.
	/// </summary>
	public void ShowResultTape(int index, int disqTapeBefore)
	{
		Vector3 pos = iconsTransforms[index].localPosition;
		pos.y = yTextsPositions[3-disqTapeBefore];
		iconsTransforms[index].localPosition = pos;

		resultsRenderers[3 - disqTapeBefore].GetComponent<TextMesh>().text = LanguageManager.GetString("TRK_TAPE_CHARACTER");
		resultsRenderers[3 - disqTapeBefore].GetComponent<LabelShadow>().UpdateShadow();

		StartCoroutine(FadeInObject(iconsRenderers[index]));
		StartCoroutine(FadeInObject(resultsRenderers[3 - disqTapeBefore]));
	}
	
	/// <summary>
	/// Only icons and row texts fade out; the background, team totals and prompt stay visible.
	/// </summary>
	public void HideResults()
	{
		foreach(var item in iconsRenderers)
			StartCoroutine(FadeOutObject(item));
		
		foreach(var item in resultsRenderers)
			StartCoroutine(FadeOutObject(item));
	}


	/// <summary>
	/// Icon indexN goes to row N with scoreN; team totals are written and faded in only when team
	/// is true.
	/// </summary>
	public void ShowOveralResults(int index0, int score0, int index1, int score1, int index2, int score2, int index3, int score3,
	                              bool team = false, int firstTeamScore = 0, int secondTeamScore = 0)
	{

		Vector3 pos = iconsTransforms[index0].localPosition;
		pos.y = yTextsPositions[0];
		iconsTransforms[index0].localPosition = pos;
		
		pos = iconsTransforms[index1].localPosition;
		pos.y = yTextsPositions[1];
		iconsTransforms[index1].localPosition = pos;
		
		pos = iconsTransforms[index2].localPosition;
		pos.y = yTextsPositions[2];
		iconsTransforms[index2].localPosition = pos;
		
		pos = iconsTransforms[index3].localPosition;
		pos.y = yTextsPositions[3];
		iconsTransforms[index3].localPosition = pos;

		resultsRenderers[0].GetComponent<TextMesh>().text = score0.ToString();
		resultsRenderers[0].GetComponent<LabelShadow>().UpdateShadow();

		resultsRenderers[1].GetComponent<TextMesh>().text = score1.ToString();
		resultsRenderers[1].GetComponent<LabelShadow>().UpdateShadow();

		resultsRenderers[2].GetComponent<TextMesh>().text = score2.ToString();
		resultsRenderers[2].GetComponent<LabelShadow>().UpdateShadow();

		resultsRenderers[3].GetComponent<TextMesh>().text = score3.ToString();
		resultsRenderers[3].GetComponent<LabelShadow>().UpdateShadow();

		foreach(var item in iconsRenderers)
			StartCoroutine(FadeInObject(item));
		
		foreach(var item in resultsRenderers)
			StartCoroutine(FadeInObject(item));

		if (team)
		{
			teamResultsRenderers[0].GetComponent<TextMesh>().text = firstTeamScore.ToString();
			teamResultsRenderers[0].GetComponent<LabelShadow>().UpdateShadow();
		
			teamResultsRenderers[1].GetComponent<TextMesh>().text = secondTeamScore.ToString();
			teamResultsRenderers[1].GetComponent<LabelShadow>().UpdateShadow();

			foreach(var item in teamResultsRenderers)
				StartCoroutine(FadeInObject(item));
		}
	}

	IEnumerator FadeInObject(MeshRenderer rend)
	{
		// Wait until the board has started fading in
		while (!fadedIn)
			yield return null;
		
		// At 60 frames per second with speed 5, each frame adds about 0.083, so alpha reaches 1 in
		// about 12 frames and is clamped to exactly 1.
		float alp = 0.0f;
		while(true)
		{
			alp += Time.deltaTime * speed;
			if (alp >= 1.0f)
			{
				alp = 1.0f;
				SetObjectAlpha(rend, alp);
				yield break;
			}
			SetObjectAlpha(rend, alp);
			yield return null;
		}
	}

	IEnumerator FadeOutObject(MeshRenderer rend)
	{
		// Wait until the board has started fading in
		while (!fadedIn)
			yield return null;

		// Starts from full alpha whatever the renderer currently shows.
		float alp = 1.0f;
		while(true)
		{
			alp -= Time.deltaTime * speed;
			if (alp <= 0.0f)
			{
				alp = 0.0f;
				SetObjectAlpha(rend, alp);
				yield break;
			}
			SetObjectAlpha(rend, alp);
			yield return null;
		}
	}

	/// <summary>
	/// Only the first call has an effect, and setting the flag also releases every fade that is
	/// already waiting.
	/// </summary>
	public void FadeIn()
	{
		if (!fadedIn)
		{
			StartCoroutine(FadeInObject(backgroundRenderer));
			fadedIn = true;
		}
	}

	/// <summary>
	/// Both prompts share one renderer, so a later call replaces the earlier text.
	/// </summary>
	public void ShowPressAnyKeyToContinue()
	{
		anyKeyToContinue.GetComponent<TextMesh>().text = LanguageManager.GetString("TRK_PRESS_TO_NEXT_HEAT");
		anyKeyToContinue.GetComponent<LabelShadow>().UpdateShadow();

		StartCoroutine(FadeInObject(anyKeyToContinue));
	}

	public void ShowPressAnyKeyToQuit()
	{
		anyKeyToContinue.GetComponent<TextMesh>().text = LanguageManager.GetString("TRK_PRESS_TO_QUIT");
		anyKeyToContinue.GetComponent<LabelShadow>().UpdateShadow();
		
		StartCoroutine(FadeInObject(anyKeyToContinue));
	}
}
