// Stand-in for the plug-in manager library (PM.Utils): the delegates, enums and provider role
// interfaces its providers implement, and the manager services they call. Not the manager itself.
using System.Collections.Generic;
using UnityEngine;

namespace PM.Utils
{
	public delegate void AdAction();
	public delegate void AdActionString(string providerTag);
	public delegate void AdActionInt(int value);
	public delegate void AdActionDoubleString(string providerTag, string variant);

	public enum BannerPosition { up_left, up_center, up_right, bottom_left, bottom_center, bottom_right }

	public enum PMDeviceType { Unknown, iPhone, iPad1, iPad2, iPad3, iPad4, iPadAir, iPadAir2, iPadMini, iPadMiniRetina, iPadMiniRetina2, iPadMiniRetina3, iPadPro, iPadUnknown, Android }

	public enum PMVideoAvailability { always, after_cache }

	public interface IProvider
	{
		bool IsProviderEnable { get; set; }
		event AdAction FalseBackFromBackgroundEvent;
		void Initialize(Transform parent, string[] ids);
	}

	public interface IAdsProvider
	{
		event AdAction AdFailEvent;
		event AdAction EndOfAdEvent;
		event AdAction EndOfMoreGamesEvent;
		bool IsAdShowed { get; }
		bool ShowAd(string variant);
		bool ShowMoreGames(string variant);
	}

	public interface IBannerProvider
	{
		event AdActionString ClickOnBannerEvent;
		event AdAction BannerHideEvent;
		event AdAction BannerIsNotShownEvent;
		bool IsBannerShowed { get; }
		bool IsBannerEnable { get; set; }
		bool ShowBanner(BannerPosition bannerPosition);
		bool HideBanner();
	}

	public interface ICachedInterstitial
	{
		bool IsCached { get; }
		void CacheInterstitial(string variant);
		bool IsInterstitialCached();
	}

	public interface IVideoAds
	{
		event AdActionInt VideoWatchedWithSuccessEvent;
		event AdAction FailWhileWathchingVideoEvent;
		event AdAction VideoWatchingCaneceledEvent;
		PMVideoAvailability Availability { get; }
		bool IsVideoEnable { get; set; }
		bool IsVideoAvailable();
		void CacheVideo(string variant);
		void ShowVideoForCoin(string variant);
	}

	public interface IVideoTracking
	{
		event AdActionString VideoCachedSuccessfulEvent;
		event AdActionString VideoCachedFailEvent;
		event AdActionString VideoClickEvent;
		event AdActionString VideoDisplayEvent;
		event AdActionDoubleString GetVideoRequestEvent;
	}

	public interface IInterstitialTracking
	{
		event AdActionString InterstitialCachedSuccessfulEvent;
		event AdActionString InterstitialCachedFailEvent;
		event AdActionString InterstitialClickedEvent;
		event AdActionString InterstitialDisplayEvent;
		event AdActionDoubleString GetInterstitialRequestEvent;
	}

	public static class PluginManager
	{
		static Dictionary<string, string> localParameters = new Dictionary<string, string>();

		/// <summary>The device the game runs on; set by the host.</summary>
		public static PMDeviceType deviceType = PMDeviceType.Unknown;

		public static void SetLocalParameter(string name, string value) { localParameters[name] = value; }

		public static string GetLocalParameter(string name)
		{
			string value;
			localParameters.TryGetValue(name, out value);
			return value;
		}

		public static PMDeviceType GetDeviceType() { return deviceType; }
	}

	public static class PMLogger
	{
		public static bool DEBUG;

		public static void Log(string message) { Debug.Log(message); }
	}

	public static class PMNativeUtils
	{
		static string advertisingId;

		/// <summary>One id for this device, made on first use.</summary>
		public static string GetAdvertisingId()
		{
			// A fresh random GUID for each run of the program, unlike a real advertising id, which
			// the device's platform supplies and which stays the same from one run to the next.
			return advertisingId ?? (advertisingId = System.Guid.NewGuid().ToString());
		}
	}
}
