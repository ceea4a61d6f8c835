// Stand-in for the two ad plugins (outside code that can't be had): a banner that is shown or hidden,
// and interstitials that are cached and shown. Nothing is fetched, shown on a screen or paid for.
// Not the real library; see README.md.
using System.Collections.Generic;

/// <summary>The banner ad.</summary>
public static class AdMobAndroidAdapter
{
	/// <summary>Stand-in: whether the banner is shown.</summary>
	public static bool shown { get; private set; }

	public static void Show() { shown = true; }
	public static void Hide() { shown = false; }
}

/// <summary>Full-screen ads, cached by location before they are shown.</summary>
public static class ChartBoostAndroid
{
	/// <summary>Stand-in: the locations with an ad cached, and those shown, in order.</summary>
	public static readonly HashSet<string> cached = new HashSet<string>();
	public static readonly List<string> shown = new List<string>();

	public static void init(string id, string signature)
	{
	}

	public static void cacheInterstitial(string location) { cached.Add(location); }

	public static bool hasCachedInterstitial(string location) { return cached.Contains(location); }

	/// <summary>Showing uses up the cached ad; with none cached nothing is shown.</summary>
	public static void showInterstitial(string location)
	{
		if (cached.Remove(location))
			shown.Add(location);
	}
}
