// Stand-ins for the two advertising SDKs the game calls (a video-ad network and a banner network).
// No ad service is rebuilt: each call prints one line. No advert is ever available in a run; only a
// test's own call (MakeAdvertAvailable, FinishAdvert) makes one available and reports it watched.
using System;
using UnityEngine;

public static class Vungle
{
	static bool advertAvailable;

	public static event Action<double, double> onAdViewedEvent;

	public static void init(string androidAppId, string iosAppId) { Engine.Print("ad: video ads initialised"); }

	public static bool isAdvertAvailable()
	{
		Engine.Print("ad: video advert available: " + (advertAvailable ? "yes" : "no"));
		return advertAvailable;
	}

	public static void displayAdvert(bool showCloseButton)
	{
		Engine.Print("ad: video advert shown");
		advertAvailable = false;
	}

	public static void displayIncentivizedAdvert(bool showCloseButton, string user)
	{
		Engine.Print("ad: incentivized video advert shown");
		advertAvailable = false;
	}

	/// <summary>For a test's own call only.</summary>
	public static void MakeAdvertAvailable(bool available) { advertAvailable = available; }

	/// <summary>For a test's own call only: the shown advert ends, watched for that many seconds.</summary>
	public static void FinishAdvert(double watched, double length)
	{
		Engine.Print("ad: video advert watched " + watched + " of " + length + " s");
		if (onAdViewedEvent != null) onAdViewedEvent(watched, length);
	}
}

public static class VungleAndroidManager
{
	public static event Action onCachedAdAvailableEvent;
}

public enum AdMobAndroidAd { SMART_BANNER }

public enum AdMobAdPlacement { BOTTOM_CENTER }

public static class AdMobAndroid
{
	public static void init(string publisherId) { Engine.Print("ad: banner ads initialised"); }

	public static void createBanner(string unitId, AdMobAndroidAd type, AdMobAdPlacement placement) { Engine.Print("ad: banner shown"); }

	public static void destroyBanner() { Engine.Print("ad: banner removed"); }
}
