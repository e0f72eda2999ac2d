/*
 * Wraps the AerServ native SDK as a banner, interstitial and rewarded-video provider, turning its
 * callbacks into C# events. Initialize stores the ad unit ids and publishes the object in a static
 * field, and the three static callbacks route every native event through it to
 * HandleAerServEvents, tagged with the ad kind. The caching and showing methods set boolean flags
 * before calling the SDK, and the handler reads and clears those flags to decide which event to
 * raise, so each video or interstitial show ends in at most one outcome. Video outcomes and banner
 * hides are raised one frame later through coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PM;
using PM.Utils;

public class AerServProvider : MonoBehaviour, IProvider, IBannerProvider, IVideoAds, IVideoTracking, IInterstitialTracking, IAdsProvider
    , ICachedInterstitial
{
    /// <summary>
    /// Set by Initialize. The static native callbacks reach the provider only through this field
    /// and drop events while it is null. If another object runs Initialize later, it takes over
    /// every callback.
    /// </summary>
    private static AerServProvider instance = null;

    //aerserv
    bool isProviderEnable=true;

    //aerserv Banner
    bool isBannerShow = false;
    bool isBannerEnable = true;

    //aerserv Video
    bool isVideoCached = false;
    /// <summary>
    /// True from CacheVideo until the preload is ready or fails. It blocks duplicate preloads, and
    /// it tells the failure branch that a failure belongs to caching rather than to playback.
    /// </summary>
    bool whileVideoCaching = false;
    /// <summary>
    /// True only between ShowVideoForCoin and the first completed, dismissed or failed video event.
    /// Clearing it there makes any later event for the same show be ignored.
    /// </summary>
    bool isVideoShowed = false;
    bool isVideoEnable = true;

    //aerserv Interstitial
    bool hasCachedInterstitial=false;
    /// <summary>
    /// Set by CacheInterstitial. It is cleared when the preload is ready, when it fails, or when
    /// ShowAd starts a direct load instead.
    /// </summary>
    bool whileCachingInterstitial=false;

    /// <summary>
    /// Initialize fills these from ids[1] through ids[4]; ids[0] is only passed to InitSdk.
    /// </summary>
    string bannerSmallId;
    string bannerBigId;
    string videoId;
    string interstitialId;

    /// <summary>
    /// Reward amount passed to VideoWatchedWithSuccessEvent. It is reset to 1 on every completed
    /// video, so the reported reward is always 1.
    /// </summary>
    int successPoints = 1;
    /// <summary>
    /// True from ShowAd until the interstitial completes, is dismissed or fails. ShowAd ignores
    /// calls while it is set.
    /// </summary>
    bool isAdShow=false;

    /// <summary>
    /// Raised just before the interstitial end, video success, video cancel and banner click
    /// events, and never on failures.
    /// </summary>
    public event AdAction FalseBackFromBackgroundEvent;

    /// <summary>
    /// ids must hold at least five entries: the SDK key, then the small banner, big banner, video
    /// and interstitial ids. With fewer, InitSdk has already run when the IndexOutOfRangeException
    /// is thrown.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (PMLogger.DEBUG) PMLogger.Log("START AerServ INITIALIZE");
        // Set before any SDK call, so the static callbacks can route events as soon as any ad
        // request is made.
        instance = this;
        if(parent != null) transform.parent=parent;
        AerServ.SDK.InitSdk(ids[0]);
        bannerSmallId = ids[1];
        bannerBigId = ids[2];
        videoId = ids[3];
        interstitialId = ids[4];

        if (PMLogger.DEBUG) PMLogger.Log("STOP AerServ INITIALIZE");
    }

    public bool IsProviderEnable
    {
        set { isProviderEnable = value; }
        get { return isProviderEnable; }
    }
    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null) FalseBackFromBackgroundEvent();
    }




    //AerServ

    enum AerServType
    {
        banner = 0,
        video = 1,
        interstitial = 2
    }

    /// <summary>
    /// Maps the numeric event code to flag changes and events, according to the ad kind: 0 failed,
    /// 1 loaded, 2 completed, 3 clicked, 4 dismissed, 5 preload ready, and 7 and 8 are only logged.
    /// args is never read, and codes without a case, such as 6, do nothing.
    /// </summary>
    private void HandleAerServEvents(int eventType, string args, AerServType type)
    {
        switch (eventType)
        {
            case 0:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_FAILED :: " + type.ToString());

                if (type == AerServType.banner)
                {
                    // A banner failure matters only while a banner is marked shown. The native
                    // banner is killed and BannerIsNotShownEvent is raised, not BannerHideEvent.
                    if (isBannerShow)
                    {
                        isBannerShow = false;
                        AerServ.SDK.KillBanner();
                        OnBannerNotShown();
                    }
                }
                else if (type == AerServType.video)
                {
                    // A failure during preload is a caching failure. A failure after
                    // ShowVideoForCoin is a playback failure, reported one frame later. Any other
                    // video failure is ignored.
                    if (whileVideoCaching)
                    {
                        whileVideoCaching = false;
                        OnVideoCachedFailEvent("AS");
                    }
                    else if (isVideoShowed)
                    {
                        isVideoShowed=false;
                        StartCoroutine(WaitBeforeFailVideo());
                    }
                
                }
                else if (type == AerServType.interstitial)
                {
                    // A failed preload is reported as a cache failure. Otherwise a failed load or
                    // show started by ShowAd ends the ad with AdFailEvent.
                    if (whileCachingInterstitial) 
                    {
                        whileCachingInterstitial = false;
						OnInterstitialCachedFailEvent("AS");
                    }
                    else if (type == AerServType.interstitial && isAdShow == true)
                    {
                        isAdShow = false;
                        OnAdFail();
                    }
				}
                break;
            case 1:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_LOADED :: " + type.ToString());

                // Loaded events only feed the display tracking events and change no flags.
                if (type == AerServType.video)
                {
                    OnVideoDisplayEvent("AS");
                }
				else if (type == AerServType.interstitial)
				{
					OnInterstitialDisplayEvent("AS");
				}
                break;
            case 2:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_COMPLETED :: " + type.ToString());

                if (type == AerServType.video)
                {
                    // Only a show started by ShowVideoForCoin counts. Clearing the flag first
                    // means a dismiss that follows is not also reported as a cancel.
                    if (isVideoShowed)
                    {
                        isVideoShowed = false;
                        successPoints=1;
                        StartCoroutine(WaitBeforeSuccessVideo());
                        
                    }
                }
				else if (type == AerServType.interstitial && isAdShow == true)
				{
					// Both completion and dismissal end the interstitial. Whichever arrives first
					// clears isAdShow, so EndOfAdEvent fires once per show.
					isAdShow = false;
                    OnFalseBackFromBackground();
					OnEndOfAd();
				}
                break;
            case 3:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_CLICKED :: "+type.ToString());

                if (type == AerServType.banner)
                {
                    // Clicks are forwarded only while the banner is marked shown, and the
                    // background notification is raised before the click event.
                    if (isBannerShow)
                    {
                        OnFalseBackFromBackground();
                        OnClickOnBanner();
                    }
                }
                else if (type == AerServType.video)
                {
                    OnVideoClickEvent("AS");
                }
				else if (type == AerServType.interstitial)
				{
					OnInterstitialClickedEvent("AS");
				}
                break;
            case 4:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: AD_DISMISSED :: "+type.ToString());

                if (type == AerServType.banner)
                {
                    // A dismissed banner is reported as not shown. Unlike the failure case,
                    // KillBanner is not called here.
                    if (isBannerShow)
                    {
                        isBannerShow = false;
                        OnBannerNotShown();
                    }
                }
                else if (type == AerServType.interstitial)
				{
                    if (isAdShow == true)
                    {
                        isAdShow = false;
                        OnFalseBackFromBackground();
                        OnEndOfAd();
                    }
				}
                else if (type == AerServType.video)
                {
                    // A dismiss that comes before completion counts as a cancel and is reported
                    // one frame later.
                    if (isVideoShowed)
                    {
                        isVideoShowed = false;
                        StartCoroutine(WaitBeforeCancellVideo());
                        

                    }
                }
                break;
            case 5:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: PRELOAD_READY :: "+type.ToString());

                if (type == AerServType.video)
                {
                    // The flags change before the event is raised, so a handler can show the video.
                    isVideoCached = true;
                    whileVideoCaching = false;
                    OnVideoCachedSuccessfulEvent("AS");
                }
				else if (type == AerServType.interstitial)
				{
					// As with video, a handler can show the cached interstitial.
					hasCachedInterstitial = true;
					whileCachingInterstitial = false;
					OnInterstitialCachedSuccessfulEvent("AS");
				}
                break;
            // Reward-ready and rewarded codes are only logged. The reward is granted from the
            // completed event instead.
            case 7:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: VC_READY :: "+type.ToString());

                break;
            case 8:
                if (PMLogger.DEBUG) PMLogger.Log("AerServProvider :: HandleAerServEvents :: VC_REWARDED :: "+type.ToString());

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// MonoPInvokeCallback lets these static methods be handed to native code under AOT
    /// compilation. Each callback fixes the ad kind, because the native signature carries only a
    /// code and a string.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(AerServ.OnAerServEvent))]
    static void AerServBannerEventCallBack(int eventType, string args)
    {
        if (instance != null)
            instance.HandleAerServEvents(eventType, args, AerServType.banner);        
    }

    [AOT.MonoPInvokeCallback(typeof(AerServ.OnAerServEvent))]
    static void AerServInterstitialEventCallBack(int eventType, string args)
    {
        if (instance != null)
            instance.HandleAerServEvents(eventType, args, AerServType.interstitial);        
    }

    [AOT.MonoPInvokeCallback(typeof(AerServ.OnAerServEvent))]
    static void AerServVideoEventCallBack(int eventType, string args)
    {
        if (instance != null)
            instance.HandleAerServEvents(eventType, args, AerServType.video);      
    }


    //AerServ Banner

    #region AerServ Banner

    public event AdActionString ClickOnBannerEvent;
    public event AdAction BannerHideEvent;
    public event AdAction BannerIsNotShownEvent;

    private void OnBannerHide()
    {
        if (BannerHideEvent != null) BannerHideEvent();
    }
    private void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null) BannerIsNotShownEvent();
    }
    private void OnClickOnBanner()
    {
        if (ClickOnBannerEvent != null) ClickOnBannerEvent("AS");
    }

    /// <summary>
    /// Sets isBannerShow before the SDK call, so that failure, click and dismiss callbacks for this
    /// banner are honored. Up positions map to SDK position 0 and all others to 1, so left, center
    /// and right are not told apart. The listed iPad models get the big id at 728x90, and every
    /// other device gets the small id at 320x50. Returns true whatever the SDK does.
    /// </summary>
    public bool ShowBanner(BannerPosition bannerPosition)
    {
        int pos = 1;
        isBannerShow = true;
        if (bannerPosition == BannerPosition.up_center || bannerPosition == BannerPosition.up_left || bannerPosition == BannerPosition.up_right)
        {
            pos = 0;
        }
        if (PluginManager.GetDeviceType() == PMDeviceType.iPad1 ||
             PluginManager.GetDeviceType() == PMDeviceType.iPad2 ||
             PluginManager.GetDeviceType() == PMDeviceType.iPad3 ||
             PluginManager.GetDeviceType() == PMDeviceType.iPad4 ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadAir ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadMini ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina2 ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina3 ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadPro ||
             PluginManager.GetDeviceType() == PMDeviceType.iPadAir2)
        {
            AerServ.SDK.ShowBanner(bannerBigId, 728, 90, pos, AerServBannerEventCallBack, null);
        }
        else
        {
            AerServ.SDK.ShowBanner(bannerSmallId, 320, 50, pos, AerServBannerEventCallBack, null);
        }
        return true;
    }

    /// <summary>
    /// Kills the native banner only if one is marked shown, but always raises BannerHideEvent one
    /// frame later and returns true.
    /// </summary>
    public bool HideBanner()
    {
        if (isBannerShow)
            AerServ.SDK.KillBanner();
        isBannerShow = false;
        StartCoroutine(WaitBeforeBannerHide());
        return true;
    }
    IEnumerator WaitBeforeBannerHide()
    {
        yield return new WaitForEndOfFrame();
        OnBannerHide();
    }

    public bool IsBannerShowed
    {
        get { return isBannerShow; }
    }

    public bool IsBannerEnable
    {
        set { isBannerEnable = value; }
        get { return isBannerEnable; }
    }

    #endregion

	//AerServ Interstitial

    #region AerServ Interstitial

    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null) EndOfAdEvent();
    }
    private void OnAdFail()
    {
        if (AdFailEvent != null) AdFailEvent();
    }
    private void OnEndOfMoreGames()
    {
        if (EndOfMoreGamesEvent != null) EndOfMoreGamesEvent();
    }

    /// <summary>
    /// Does nothing while an interstitial is already showing. A cached interstitial is shown
    /// directly and the cache flag is consumed. Otherwise a request is reported and a fresh load
    /// starts, whose callbacks end in EndOfAdEvent or AdFailEvent. Returns true even when nothing
    /// was done.
    /// </summary>
    public bool ShowAd(string variant)
    {
		if(!isAdShow)
        {
		    isAdShow = true;
			if (hasCachedInterstitial == true)
			{
				hasCachedInterstitial = false;
				AerServ.SDK.ShowInterstitial();
			}
			else 
			{
				OnGetInterstitialRequestEvent("AS", variant);
				// The load takes the place of a pending preload, so a failure now is the ad's.
				whileCachingInterstitial = false;
				AerServ.SDK.LoadInterstitial(interstitialId, AerServInterstitialEventCallBack, null);
			}
        }
        return true;
    }

    /// <summary>
    /// Always returns false, and nothing is shown.
    /// </summary>
    public bool ShowMoreGames(string variant)
    {
        return false;
    }

	public bool IsCached
	{
        get { return hasCachedInterstitial; }
	}
	
	public bool IsAdShowed
	{
        get { return isAdShow; }
	}
	
	// ICachedInterstitial implementation
	public void CacheInterstitial(string variant)
	{
		// Skips when an interstitial is already cached or a preload is in flight, so at most one
		// preload runs at a time.
		if(!hasCachedInterstitial && !whileCachingInterstitial)
		{
			OnGetInterstitialRequestEvent("AS", variant);
            whileCachingInterstitial = true;
			AerServ.SDK.PreloadInterstitial(interstitialId, AerServInterstitialEventCallBack, null);
		}
			
    }

    public bool IsInterstitialCached()
	{    
        return hasCachedInterstitial;
	}
	#endregion

	//AerServ Video

    #region AerServ Video

    public event AdActionInt VideoWatchedWithSuccessEvent;
    public event AdAction FailWhileWathchingVideoEvent;
    public event AdAction VideoWatchingCaneceledEvent;

    /// <summary>
    /// The video coroutines wait for WaitForEndOfFrame before raising the outcome, so handlers run
    /// from the coroutine and not inside the native callback.
    /// </summary>
    IEnumerator WaitBeforeCancellVideo()
    {
        yield return new WaitForEndOfFrame();
        OnFalseBackFromBackground();
        OnVideoWatchingCaneceled();
    }
    IEnumerator WaitBeforeFailVideo()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }
    IEnumerator WaitBeforeSuccessVideo()
    {
        yield return new WaitForEndOfFrame();
        OnFalseBackFromBackground();
        OnVideoWatchedWithSuccess(successPoints);
        
    }

    private void OnVideoWatchingCaneceled()
    {
        if (VideoWatchingCaneceledEvent != null) VideoWatchingCaneceledEvent();
    }
    private void OnVideoWatchedWithSuccess(int points)
    {
        if (VideoWatchedWithSuccessEvent != null) VideoWatchedWithSuccessEvent(points);
    }
    private void OnFailWhileWathchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null) FailWhileWathchingVideoEvent();
    }

    /// <summary>
    /// The video must be cached with CacheVideo before IsVideoAvailable can return true.
    /// </summary>
    public PMVideoAvailability Availability
    {
        get { return PMVideoAvailability.after_cache; }
    }

    public bool IsVideoAvailable()
    {
        if (isVideoCached)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Preloads videoId through the SDK's interstitial preload call with the video callback, so its
    /// events reach the video branch of the handler. Skips when a video is already cached or
    /// caching.
    /// </summary>
    public void CacheVideo(string variant)
    {
        if (!isVideoCached && !whileVideoCaching)
        {
            whileVideoCaching = true;
            OnGetVideoRequestEvent("AS",variant);
            AerServ.SDK.PreloadInterstitial(videoId, AerServVideoEventCallBack,null);
        }
    }

    /// <summary>
    /// Does nothing unless a preload has succeeded. Otherwise it consumes the cache and marks the
    /// show, so the completed, dismissed or failed callback resolves it. Playback goes through
    /// ShowInterstitial.
    /// </summary>
    public void ShowVideoForCoin(string variant)
    {
        if (isVideoCached == true)
        {
            isVideoShowed = true;
            isVideoCached = false;
            AerServ.SDK.ShowInterstitial();
        }
    }

    public bool IsVideoEnable
    {
        get{return isVideoEnable; }
        set{ isVideoEnable=value; }
    }
    #endregion

	//AerServ Video Tracking

    #region AerServ Video Tracking

    //Events
    public event AdActionString VideoCachedSuccessfulEvent;
    public event AdActionString VideoCachedFailEvent;
    public event AdActionString VideoClickEvent;
    public event AdActionString VideoDisplayEvent;

    //Request Events
    public event AdActionDoubleString GetVideoRequestEvent;

    /// <summary>
    /// The tracking helpers log when PMLogger.DEBUG is on and raise their event with the provider
    /// tag. This class always passes "AS".
    /// </summary>
    protected virtual void OnGetVideoRequestEvent(string providerTag, string variant)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnGetVideoRequestEvent for: " + providerTag);
		if(GetVideoRequestEvent != null) GetVideoRequestEvent(providerTag, variant);
    }

    protected virtual void OnVideoCachedSuccessfulEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoCachedSuccessfulEvent for: " + providerTag);
        if (VideoCachedSuccessfulEvent != null) VideoCachedSuccessfulEvent(providerTag);
    }

    protected virtual void OnVideoCachedFailEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoCachedFailEvent for: " + providerTag);
        if (VideoCachedFailEvent != null) VideoCachedFailEvent(providerTag);
    }

    protected virtual void OnVideoClickEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoClickEvent for: " + providerTag);
        if (VideoClickEvent != null) VideoClickEvent(providerTag);
    }

    protected virtual void OnVideoDisplayEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnVideoDisplayEvent for: " + providerTag);
        if (VideoDisplayEvent != null) VideoDisplayEvent(providerTag);
    }
    #endregion

	#region AerServ Interstitial Tracking

    //Events
    public event AdActionString InterstitialCachedSuccessfulEvent;
    public event AdActionString InterstitialCachedFailEvent;
    public event AdActionString InterstitialClickedEvent;
    public event AdActionString InterstitialDisplayEvent;

    //Request Events
    public event AdActionDoubleString GetInterstitialRequestEvent;


    /// <summary>
    /// These mirror the video tracking helpers, and the callers here likewise always pass "AS".
    /// </summary>
    private void OnGetInterstitialRequestEvent(string providerTag, string variant)
	{
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting GetInterstitialRequestEvent for: " + providerTag);
		if(GetInterstitialRequestEvent != null) GetInterstitialRequestEvent(providerTag, variant);
    }

    private void OnInterstitialCachedSuccessfulEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialCachedSuccessfulEvent for: " + providerTag);
        if (InterstitialCachedSuccessfulEvent != null) InterstitialCachedSuccessfulEvent(providerTag);
    }

    private void OnInterstitialCachedFailEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialCachedFailEvent for: " + providerTag);
        if (InterstitialCachedFailEvent != null) InterstitialCachedFailEvent(providerTag);
    }

    private void OnInterstitialClickedEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialClickedEvent for: " + providerTag);
        if (InterstitialClickedEvent != null) InterstitialClickedEvent(providerTag);
    }

    private void OnInterstitialDisplayEvent(string providerTag)
    {
		if(PMLogger.DEBUG) PMLogger.Log("-----> Reporting OnInterstitialDisplayEvent for: " + providerTag);
        if (InterstitialDisplayEvent != null) InterstitialDisplayEvent(providerTag);
    }
	#endregion
}
