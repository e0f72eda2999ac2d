// Stand-in for the Valvitix banner SDK (an ad service, not rebuilt): it keeps what it was asked to
// show. CloseFullScreen plays the viewer closing the full-screen ad.
using UnityEngine;

public class ValvitixBanner : MonoBehaviour
{
	public enum InterestitialProvider { whatever, house, network }

	public enum DeviceType { PHONE, IPAD, IPAD3 }

	static ValvitixBanner instance;

	public InterestitialProvider interestitialProvider;
	public DeviceType actDeviceType;
	/// <summary>The provider of the full-screen ad on show, null while none is.</summary>
	public InterestitialProvider? fullScreenShown;
	/// <summary>The small banner's place and size (x, y, width, height), null while hidden.</summary>
	public int[] smallBanner;

	public event System.Action EndOfFullscreenAdEvent;

	public static ValvitixBanner Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType(typeof(ValvitixBanner)) as ValvitixBanner;
			return instance;
		}
	}

	public void ShowFullScreen() { fullScreenShown = interestitialProvider; }

	public void ShowSmallBannerWithSpecificPosition(int x, int y, int width, int height) { smallBanner = new[] { x, y, width, height }; }

	public void HideSmallBanner() { smallBanner = null; }

	public void CloseFullScreen()
	{
		fullScreenShown = null;
		if (EndOfFullscreenAdEvent != null) EndOfFullscreenAdEvent();
	}
}
