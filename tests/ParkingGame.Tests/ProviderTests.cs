/*
 * Drives the analytics and ad providers against the SDK classes, whose static fields and methods
 * (fill, slow, WatchToEnd, Close, Fail, Click) the tests use to script what the SDK answers.
 * Valvitix() and Aer() create a provider, initialize it through IProvider and point the interface
 * fields at it. Their handlers append short names to log, so each test asserts the exact order of
 * events. Some reports reach log only after an Engine.Step, so tests step before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using PM.Utils;
using UnityEngine;
using Xunit;
using static PM.Utils.BannerPosition;
using static ValvitixBanner.DeviceType;
using Ads = AerServ.SDK;

namespace ParkingGame.Tests
{
	public class ProviderTests : SceneTest
	{
		/// <summary>
		/// Every subscribed event appends here, so one list keeps the order across all events.
		/// </summary>
		List<string> log = new List<string>();
		IAdsProvider ads;
		IBannerProvider banner;
		ICachedInterstitial cache;
		IVideoAds video;

		static AmplitudeProvider Amp()
		{
			var provider = Make<AmplitudeProvider>();
			((IProvider)provider).Initialize(null, new[] { "key" });
			return provider;
		}

		ValvitixAdsProvider Valvitix()
		{
			var p = Make<ValvitixAdsProvider>();
			((IProvider)p).Initialize(null, new string[0]);
			ads = p;
			banner = p;
			ads.EndOfAdEvent += () => log.Add("endOfAd");
			banner.BannerHideEvent += () => log.Add("hide");
			return p;
		}

		void Aer()
		{
			// fill and slow are static, so every Aer() call sets them: ads fill and cache requests
			// are answered at once unless a test changes this.
			Ads.fill = true;
			Ads.slow = false;
			var p = Make<AerServProvider>();
			((IProvider)p).Initialize(null, new[] { "sdk", "small", "big", "video", "inter" });
			((IProvider)p).FalseBackFromBackgroundEvent += () => log.Add("back");
			ads = p;
			banner = p;
			cache = p;
			video = p;
			banner.ClickOnBannerEvent += t => log.Add("click " + t);
			banner.BannerIsNotShownEvent += () => log.Add("notShown");
			banner.BannerHideEvent += () => log.Add("hide");
			ads.AdFailEvent += () => log.Add("adFail");
			ads.EndOfAdEvent += () => log.Add("endOfAd");
			video.VideoWatchedWithSuccessEvent += n => log.Add("coins " + n);
			video.FailWhileWathchingVideoEvent += () => log.Add("videoFail");
			video.VideoWatchingCaneceledEvent += () => log.Add("cancel");
			IVideoTracking vt = p;
			vt.GetVideoRequestEvent += (t, v) => log.Add("videoRequest " + v);
			vt.VideoCachedSuccessfulEvent += t => log.Add("videoCached " + t);
			vt.VideoCachedFailEvent += t => log.Add("videoCacheFail");
			vt.VideoDisplayEvent += t => log.Add("videoDisplay");
			IInterstitialTracking it = p;
			it.GetInterstitialRequestEvent += (t, v) => log.Add("request " + v);
			it.InterstitialCachedSuccessfulEvent += t => log.Add("cached " + t);
			it.InterstitialCachedFailEvent += t => log.Add("cacheFail");
			it.InterstitialDisplayEvent += t => log.Add("display");
		}

		void ShowVideo()
		{
			// Caches and shows a video, then clears log so a test sees only what follows.
			video.CacheVideo("v");
			video.ShowVideoForCoin("v");
			log.Clear();
		}

		[Fact]
		public void AmplitudeStartsWithTheAdIdSendsQueuedThenLaterPropertiesAndLogsEvents()
		{
			AmplitudeProvider.AddProperty("level", 1);
			// Properties added before any provider exists are queued, and the second level
			// replaces the first, so the SDK gets 2.
			AmplitudeProvider.AddProperty("level", 2);
			AmplitudeProvider provider = Amp();
			Amplitude sdk = Amplitude.Instance;
			Assert.Equal(new[] { "key", PMNativeUtils.GetAdvertisingId() }, new[] { sdk.apiKey, sdk.userId });
			Assert.Equal(2, sdk.userProperties["level"]);

			// Once the provider is up, a property reaches the SDK at once.
			AmplitudeProvider.AddProperty("coins", 5);
			Assert.Equal(5, sdk.userProperties["coins"]);
			var properties = new Dictionary<string, object> { { "car", "van" } };
			provider.LogEvent("start", null);
			provider.LogEvent("win", properties);
			Assert.Equal(new[] { "start", "win" }, sdk.events.Select(e => e.Key));
			Assert.Equal(new[] { null, properties }, sdk.events.Select(e => e.Value));
		}

		[Fact]
		public void AmplitudeSendsEachQueuedValueWithItsType()
		{
			AmplitudeProvider.AddProperty("d", 1.5);
			AmplitudeProvider.AddProperty("f", 1.5f);
			AmplitudeProvider.AddProperty("i", 1);
			AmplitudeProvider.AddProperty("l", 1L);
			AmplitudeProvider.AddProperty("s", "1");
			Amp();
			// Assert.Equal on boxed objects uses Equals, so 1.5 as double or float, and 1 as int
			// or long, match only if each value keeps its type.
			Assert.Equal(new object[] { 1.5, 1.5f, 1, 1L, "1" }, new[] { "d", "f", "i", "l", "s" }.Select(n => Amplitude.Instance.userProperties[n]));
		}

		[Fact]
		public void ValvitixMakesItsBannerOnceShowsFullScreenAdsAndHidesTheBanner()
		{
			ValvitixAdsProvider provider = Valvitix();
			// The first provider makes exactly one ValvitixBanner child, and the second, made at
			// the end, must make none.
			Assert.Single(provider.GetComponentsInChildren<ValvitixBanner>());
			ValvitixBanner sdk = ValvitixBanner.Instance;

			provider.ProviderName = ValvitixBanner.InterestitialProvider.house;
			ads.ShowAd("v");
			Assert.Equal(ValvitixBanner.InterestitialProvider.house, sdk.fullScreenShown);
			sdk.CloseFullScreen();
			ads.ShowMoreGames("v");
			// ShowMoreGames shows the whatever provider even though ProviderName is house.
			Assert.Equal(ValvitixBanner.InterestitialProvider.whatever, sdk.fullScreenShown);
			banner.ShowBanner(up_left);
			banner.HideBanner();
			Assert.Null(sdk.smallBanner);
			Assert.Equal(new[] { "endOfAd", "hide" }, log);

			Assert.Empty(Valvitix().GetComponentsInChildren<ValvitixBanner>());
		}

		[Fact]
		public void ValvitixPlacesTheBannerByOrientationDeviceAndSide()
		{
			Valvitix();
			// Sets the isLandscape parameter and device type, shows the banner and returns the
			// small banner's x, y, width and height.
			int[] Place(string landscape, ValvitixBanner.DeviceType device, BannerPosition position)
			{
				PluginManager.SetLocalParameter("isLandscape", landscape);
				ValvitixBanner.Instance.actDeviceType = device;
				banner.ShowBanner(position);
				return ValvitixBanner.Instance.smallBanner;
			}
			// PHONE and IPAD3 get 728×90 and IPAD 320×50, with x and y set by side and
			// orientation. A null isLandscape still yields a placement.
			Assert.Equal(new[] { 20, 350, 728, 90 }, Place("true", PHONE, bottom_center));
			Assert.Equal(new[] { 20, 0, 728, 90 }, Place("true", IPAD3, up_right));
			Assert.Equal(new[] { 80, 270, 320, 50 }, Place("true", IPAD, bottom_left));
			Assert.Equal(new[] { 20, 934, 728, 90 }, Place("false", IPAD3, bottom_right));
			Assert.Equal(new[] { 0, 430, 320, 50 }, Place("false", IPAD, bottom_center));
			Assert.Equal(new[] { 0, 0, 320, 50 }, Place(null, IPAD, up_left));
		}

		[Fact]
		public void AerServShowsBannersInterstitialsAndVideosAndReportsTheSdkAnswers()
		{
			Aer();
			Assert.Equal("sdk", Ads.sdkId);
			PluginManager.deviceType = PMDeviceType.iPadMini;
			// iPadMini requests the big id at 728×90 with code 0 for up_right, and Click(true)
			// then logs back and the click.
			banner.ShowBanner(up_right);
			Assert.Equal(new object[] { "big", 728, 90, 0 }, Ads.banner);
			Ads.Click(true);
			PluginManager.deviceType = PMDeviceType.iPadUnknown;
			Ads.fill = false;
			// With fill off, iPadUnknown requests the small id at 320×50 with code 1, and notShown
			// follows.
			banner.ShowBanner(bottom_left);
			Assert.Equal(new object[] { "small", 320, 50, 1 }, Ads.banner);
			Ads.fill = true;

			ads.ShowAd("a");
			Ads.WatchToEnd();
			cache.CacheInterstitial("b");
			// A second cache call for b adds no request: one request b, one cached.
			cache.CacheInterstitial("b");
			Assert.True(cache.IsCached);
			// ShowAd uses the cached interstitial, logging display with no new request and
			// emptying the cache.
			ads.ShowAd("c");
			Assert.False(cache.IsCached);
			Ads.Close(false);

			video.CacheVideo("v");
			Assert.True(video.IsVideoAvailable());
			video.ShowVideoForCoin("v");
			Assert.False(video.IsVideoAvailable());
			Ads.Fail(false);
			// The video failure surfaces only after the next frame.
			Assert.DoesNotContain("videoFail", log);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "back", "click AS", "notShown", "request a", "display", "back", "endOfAd", "request b", "cached AS",
				"display", "back", "endOfAd", "videoRequest v", "videoCached AS", "videoDisplay", "videoFail" }, log);
		}

		[Fact]
		public void AerServFailedPreloadReportsACacheFailureNotAPlaybackFailure()
		{
			Aer();
			ShowVideo();
			ads.ShowAd("a");
			Ads.fill = false;
			video.CacheVideo("v");
			cache.CacheInterstitial("b");
			Engine.Step(0.1f);
			// Failed preloads give videoCacheFail and cacheFail, never videoFail or adFail.
			Assert.Equal(new[] { "request a", "display", "videoRequest v", "videoCacheFail", "request b", "cacheFail" }, log);
		}

		[Fact]
		public void AerServVideoCompletedThenDismissedRewardsOnce()
		{
			Aer();
			ShowVideo();
			Ads.WatchToEnd();
			Assert.Empty(log);
			Engine.Step(0.1f);
			Engine.Step(0.1f);
			// Completion logs nothing at once, and after two frames there is back and a single
			// coins 1.
			Assert.Equal(new[] { "back", "coins 1" }, log);
		}

		[Fact]
		public void AerServVideoDismissedBeforeCompletionCancels()
		{
			Aer();
			ShowVideo();
			Ads.Close(false);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "back", "cancel" }, log);
		}

		[Fact]
		public void AerServShowAdWhileAnAdShowsDoesNothing()
		{
			Aer();
			ads.ShowAd("a");
			ads.ShowAd("b");
			// The second ShowAd while a shows adds nothing.
			Assert.Equal(new[] { "request a", "display" }, log);
		}

		[Fact]
		public void AerServAdFailingWhileAPreloadPendsIsReportedAndFreesShowAd()
		{
			Aer();
			// slow keeps the b preload pending, yet the failed ShowAd a is reported as adFail and
			// ShowAd c then displays.
			Ads.slow = true;
			cache.CacheInterstitial("b");
			Ads.fill = false;
			ads.ShowAd("a");
			Ads.fill = true;
			ads.ShowAd("c");
			Assert.Equal(new[] { "request b", "request a", "adFail", "request c", "display" }, log);
		}

		[Fact]
		public void AerServBannerFailureAfterHideRaisesNothing()
		{
			Aer();
			banner.ShowBanner(bottom_center);
			banner.HideBanner();
			Ads.Fail(true);
			Engine.Step(0.1f);
			// A banner failure after HideBanner logs nothing beyond hide.
			Assert.Equal(new[] { "hide" }, log);
		}
	}
}
