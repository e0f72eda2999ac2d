/*
 * Initialize must run before any other call, because every member reaches ValvitixBanner.Instance,
 * and Initialize subscribes to the singleton's end-of-fullscreen event, which is raised again as
 * EndOfAdEvent. ShowAd sets the singleton's interestitialProvider to ProviderName only around
 * ShowFullScreen. Banner geometry is chosen from the isLandscape local parameter and the
 * singleton's device type.
 */
using UnityEngine;
using PM.Utils;

/// <summary>
/// Connector that delegates to the ValvitixBanner singleton. It creates the singleton from a
/// Resources prefab when none exists.
/// </summary>
public class ValvitixAdsProvider : MonoBehaviour, IProvider, IAdsProvider, IBannerProvider
{
    /// <summary>
    /// Set by ShowAd. Nothing in this class resets it, so IsAdShowed stays true once any ad has
    /// been shown.
    /// </summary>
    private bool isAdShow = false;

    public ValvitixAdsProvider()
    {
    }

    public ValvitixBanner.InterestitialProvider ProviderName { get; set; }

    bool isProviderEnable = true;
    public bool IsProviderEnable
    {
        set { isProviderEnable = value; }
        get { return isProviderEnable; }
    }
    void OnAdFail()
    {
        if (AdFailEvent != null) AdFailEvent();
    }
    void OnEndOfAd()
    {
        if (EndOfAdEvent != null) EndOfAdEvent();
    }

    private void OnEndOfMoreGames()
    {
        if(EndOfMoreGamesEvent != null)EndOfMoreGamesEvent();
    }

    public event AdAction FalseBackFromBackgroundEvent;

    //VALVITIX Banner

    bool isBannerEnable = true; 

    private void OnBannerHide()
    {
        if (BannerHideEvent != null) BannerHideEvent();
    }
    private void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null) BannerIsNotShownEvent();
    }

    /// <summary>
    /// Each Initialize call adds another subscription. After two calls, EndOfAdEvent fires twice
    /// for each fullscreen ad.
    /// </summary>
    private void InitEventHandlers()
    {
        ValvitixBanner.Instance.EndOfFullscreenAdEvent += EndOfFullscreenAd;
    }

    void EndOfFullscreenAd()
    {
        if (PMLogger.DEBUG) PMLogger.Log("Valvitix Banners end of fullscreen");
        OnEndOfAd();
    }

    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;

    public event AdAction BannerHideEvent;
    public event AdAction BannerIsNotShownEvent;

    public event AdActionString ClickOnBannerEvent;

    private void OnClickOnBanner()
    {
        if (ClickOnBannerEvent != null) ClickOnBannerEvent("AM");
    }

    public void Initialize(Transform parent, string[] ids)
    {
        if(PMLogger.DEBUG) PMLogger.Log("Start Valvitix Ads Initialization");
        if(parent != null) transform.parent=parent;
        if (ValvitixBanner.Instance == null)
        {
            // The prefab copy is parented to this provider, so destroying the provider also
            // destroys the copy.
            GameObject gameObject = (GameObject)Instantiate(Resources.Load("PluginManager/ValvitixBannerAll"));
            gameObject.transform.parent = transform;
        }
       
        InitEventHandlers();

        if(PMLogger.DEBUG) PMLogger.Log("Finish Valvitix Ads Initialization");
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    /// <summary>
    /// The provider override lasts only for the ShowFullScreen call and is reset to whatever
    /// afterwards. Returns true without checking that anything was shown.
    /// </summary>
    public bool ShowAd(string variant)
    {
		ValvitixBanner.Instance.interestitialProvider = ProviderName;    
        ValvitixBanner.Instance.ShowFullScreen();
		ValvitixBanner.Instance.interestitialProvider = ValvitixBanner.InterestitialProvider.whatever;
        isAdShow = true;
        return true;
    }

    /// <summary>
    /// Uses whatever provider the singleton currently holds, and does not set isAdShow.
    /// </summary>
    public bool ShowMoreGames(string variant)
    {
        ValvitixBanner.Instance.ShowFullScreen();
        return true;
    }

    /// <summary>
    /// Only the second argument depends on position: it is nonzero for bottom positions and zero
    /// for all others. Orientation counts as landscape only when the local parameter is exactly the
    /// string true. PHONE and IPAD3 device types get 728 by 90 and other types get 320 by 50. For
    /// example, portrait with PHONE and bottom_left gives 20, 934, 728, 90.
    /// </summary>
    public bool ShowBanner(BannerPosition bannerPosition)
    {
		bool isBottom = bannerPosition == BannerPosition.bottom_center || 
					    bannerPosition == BannerPosition.bottom_left   ||
						bannerPosition == BannerPosition.bottom_right;

		if(PluginManager.GetLocalParameter("isLandscape") == "true")	    
			{
				if ((ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.PHONE)||
				    (ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.IPAD3))
				        ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition(20,(isBottom == true ? 350 : 000),728,90);
				else
				        ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition(80,(isBottom == true ? 270 : 000),320,50);
			}
		else
			{
				if ((ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.PHONE)||
				    (ValvitixBanner.Instance.actDeviceType == ValvitixBanner.DeviceType.IPAD3))
				        ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition(20,(isBottom == true ? 934 : 0000),728,90);
				else
					    ValvitixBanner.Instance.ShowSmallBannerWithSpecificPosition(0,(isBottom == true ? 430 : 0000),320,50);
			}

        return true;
    }

    /// <summary>
    /// Raises BannerHideEvent at once, whether or not a banner was showing.
    /// </summary>
    public bool HideBanner()
    {
        ValvitixBanner.Instance.HideSmallBanner();
        OnBannerHide();
        return true;
    }

    public bool IsAdShowed
    {
        get { return isAdShow; }
    }

    /// <summary>
    /// Always false. This provider keeps no record of banner visibility.
    /// </summary>
    public bool IsBannerShowed
    {
        get { return false; }
    }

    public bool IsBannerEnable
    {
        set { isBannerEnable = value; }
        get { return isBannerEnable; }
    }
}
