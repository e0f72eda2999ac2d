// Stand-in for the AerServ ad SDK (an ad service, not rebuilt): it answers each request through the
// callback given with it, with the SDK's event codes (0 failed, 1 loaded, 2 completed, 3 clicked,
// 4 dismissed, 5 preload ready). What a viewer does is played by the stand-in calls at the end.
namespace AerServ
{
	public delegate void OnAerServEvent(int eventType, string args);

	public static class SDK
	{
		/// <summary>Whether the network has an ad to give; set by the host.</summary>
		public static bool fill = true;
		/// <summary>Whether preloads stay unanswered for now, as over a slow network; set by the host.</summary>
		public static bool slow;
		public static string sdkId;
		/// <summary>The last banner asked for: placement, width, height, position (0 top).</summary>
		public static object[] banner;
		static OnAerServEvent bannerCallback, adCallback;

		public static void InitSdk(string id) { sdkId = id; }

		public static void ShowBanner(string placement, int width, int height, int position, OnAerServEvent callback, object options)
		{
			bannerCallback = callback;
			banner = new object[] { placement, width, height, position };
			callback(fill ? 1 : 0, placement);
		}

		// A late answer for a killed banner still reaches its callback, as over a network.
		public static void KillBanner() { }

		public static void PreloadInterstitial(string placement, OnAerServEvent callback, object options)
		{
			adCallback = callback;
			if (!slow) callback(fill ? 5 : 0, placement);
		}

		public static void LoadInterstitial(string placement, OnAerServEvent callback, object options)
		{
			adCallback = callback;
			callback(fill ? 1 : 0, placement);
		}

		/// <summary>Shows the ad of the last load or preload.</summary>
		public static void ShowInterstitial() { adCallback(fill ? 1 : 0, null); }

		// The viewer's part.
		public static void Click(bool banner) { (banner ? bannerCallback : adCallback)(3, null); }
		public static void Close(bool banner) { (banner ? bannerCallback : adCallback)(4, null); }
		public static void Fail(bool banner) { (banner ? bannerCallback : adCallback)(0, null); }

		public static void WatchToEnd()
		{
			adCallback(2, null);
			adCallback(4, null);
		}
	}
}
