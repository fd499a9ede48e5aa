/*
 * Shows a bottom banner ad as soon as the object starts, and loads and shows an interstitial ad
 * only when asked. Banner load success or failure is recorded in mBannerState for other code to
 * poll through checkLoad. The interstitial must be requested with RequestInterstitial before
 * ShowInterstitial or isInterLoaded are called, since that is where mInterstitial is created.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdManager : MonoBehaviour 
{
	public static AdManager instance = null;

	private BannerView mBannerView;
	
	/// <summary>
	/// Banner status: 0 while a request is pending, 1 once loaded, 2 if loading failed.
	/// </summary>
	private int mBannerState;
	private InterstitialAd mInterstitial;

	//initiate on Start
	void Start()
	{
		this.RequestBanner ( );
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public int checkLoad()
	{
		return mBannerState;
	}

	public void ShowBanner()
	{
		// show the banner
		mBannerView.Show ();
	}

	public void HideBanner()
	{
		// hide the banner
		mBannerView.Hide ();
	}

	private void RequestBanner()
	{
		// When Gaminfo.asdfgh is above zero no banner is created; the same check also skips
		// requesting and showing interstitials.
		if (Gaminfo.asdfgh > 0)
			return;
		
		mBannerState = 0;
		// initialize banner viewer id
		string adUnitId = "BANNER_AD_UNIT_ID";
		// create a banner
		mBannerView = new BannerView (adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		
		// create a banner ad request
		AdRequest request = new AdRequest.Builder().Build();
		// start loading the ad
		mBannerView.LoadAd(request);
		// add event handlers
		mBannerView.OnAdLoaded += new EventHandler<EventArgs>(this.HandleOnAdLoaded);
		mBannerView.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>(this.HandleOnAdFailedToLoad);

		Debug.Log("RequestBanner called");
	}

	public void HandleOnAdLoaded(object sender, EventArgs args)
	{
		// Set from the ad library's load event, so checkLoad only returns 1 after the banner has
		// actually arrived.
		mBannerState = 1;
		Debug.Log("ad loaded!!");
	}
	
	public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		mBannerState = 2;
	}

	public void RequestInterstitial()
	{	
		if (Gaminfo.asdfgh > 0)
			return;

		string adUnitId = "INTERSTITIAL_AD_UNIT_ID";
		// Each call replaces any earlier interstitial object, so only the most recent request can
		// be shown.
		mInterstitial = new InterstitialAd (adUnitId);
		AdRequest request = new AdRequest.Builder().Build();
		mInterstitial.LoadAd(request);
	}

	public void ShowInterstitial()
	{
		if (Gaminfo.asdfgh > 0)
			return;

		Debug.Log("showIntertitial: " + mInterstitial.IsLoaded());
		mInterstitial.Show();
	}

	public bool isInterLoaded()
	{
		return mInterstitial.IsLoaded();
	}
}
