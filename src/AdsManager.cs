using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;



/// <summary>
/// Routes interstitial and rewarded video ads to either AdMob or Unity Ads. A completed rewarded
/// video always ends in GameManager.RealRevive on the same GameObject.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public string admobInterstitialUIDAndroid;
	public string admobInterstitialUIDIOS;

	public string UnityAdsUIDAndroid;
	public string UnityAdsUIDIOS;

	public string admobVideoUIDAndroid;
	public string admobVideoUIDIOS;

	private string rewardedVideoZone = "rewardedVideo";
	private string videoZone = "video";
	private string defaultZone = "defaultZone";

	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardBasedVideo;

	void Start()
	{
		// The handlers are attached before the first load below, so the loaded or failed event of
		// that first request is not missed.
		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Called when an ad request has successfully loaded.
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
		// Called when the ad starts to play.
		rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

		// Both ads are requested at start so they can finish loading before a Show call, because
		// the Show methods never wait for a load.
		RequestAdmobInterstitialAds ();
		RequestAdmobRewardVideoAds ();
	}
	void Update()
	{
	}
	void OnDestroy()
	{
		// The video ad outlives this scene: a reloaded scene's reward and reload must not reach this destroyed one.
		rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
	}

	/// <summary>
	/// With false, Unity Ads is used, and nothing is shown if its zones are not ready.
	/// </summary>
	public void ShowInterstitialAds(bool bUseAdmob = true)
	{
		if (bUseAdmob) {
			ShowAdmobInterstitialAds ();
		} else {
			ShowUnityInterstitialAds ();
		}
	}
	public void ShowRewardedVideoAds(bool bUseAdMob = true)
	{
		if (bUseAdMob) {
			ShowAdmobRewardVideoAds ();
		} else {
			ShowUnityRewardVideoAds ();
		}
	}
	private void RewardVideoAdsSuccessCallBack()
	{
		GetComponent<GameManager> ().RealRevive ();
	}

	#region Unity Ads
	private void ShowUnityInterstitialAds(){
		// Tries the "video" zone first, then "defaultZone". If neither is ready, the call does
		// nothing and starts no load.
		if (Advertisement.IsReady (videoZone)) {
			Advertisement.Show (videoZone);
		} else if (Advertisement.IsReady (defaultZone)) {
			Advertisement.Show (defaultZone);
		}
	}
	private void ShowUnityRewardVideoAds(){
		if (Advertisement.IsReady (rewardedVideoZone)) {
			// Only a Finished result grants the revive. A skipped or failed view gives nothing.
			var options = new ShowOptions{ resultCallback = result => {
				if(result == ShowResult.Finished){
					RewardVideoAdsSuccessCallBack();
				}
			} };
			Advertisement.Show (rewardedVideoZone, options);
		}
	}
	#endregion

	#region Admob Ads

	private void ShowAdmobInterstitialAds(){
		// An interstitial can be shown only once, so a fresh one is created and loaded right after
		// showing. If none is loaded, nothing is shown and a new request is started instead.
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
			interstitial = new InterstitialAd (admobInterstitialUIDAndroid);
			interstitial.LoadAd (CreateAdmobAdRequest ());
		} else {
			RequestAdmobInterstitialAds ();
		}
	}
	private void ShowAdmobRewardVideoAds(){
		// If the video is not loaded, the call only logs. No load is started here, because
		// reloading happens only when a video closes.
		if (rewardBasedVideo.IsLoaded ()) {
			rewardBasedVideo.Show();
		} else {
			print ("Reward based video ad is not ready yet");
		}
	}
	private void RequestAdmobInterstitialAds()
	{
		string adUnitId = admobInterstitialUIDAndroid;

		// Clean up interstitial before using it
		if (interstitial != null) {
			// Destroys the previous ad before its reference is replaced, so its native resources
			// are released.
			interstitial.Destroy ();
		}

		interstitial = new InterstitialAd (adUnitId);

		// Called when an ad request has successfully loaded.
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		// Called when an ad is shown.
		interstitial.OnAdOpening += HandleInterstitialOpened;
		// Called when the ad is closed.
		interstitial.OnAdClosed += HandleInterstitialClosed;
		// Called when the ad click caused the user to leave the application.
		interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;


		interstitial.LoadAd (CreateAdmobAdRequest ());
}
	private void RequestAdmobRewardVideoAds()
	{
		string adUnitId = admobVideoUIDAndroid;
		this.rewardBasedVideo.LoadAd(CreateAdmobAdRequest(), adUnitId);
	}
	private AdRequest CreateAdmobAdRequest()
	{
		// Every request marks the simulator and one device as test devices and sends the same
		// keyword, gender, birthday and non-child-directed tag.
		return new AdRequest.Builder()	
			.AddTestDevice (AdRequest.TestDeviceSimulator)
			.AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
			.AddKeyword("game")
			.SetGender(Gender.Male)
			.SetBirthday(new DateTime(1985, 1, 1))
			.TagForChildDirectedTreatment(false)
			.AddExtra("color_bg", "9B30FF")
			.Build();
	}
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		print("HandleInterstitialLoaded event received");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		print("HandleInterstitialOpened event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		print("HandleInterstitialClosed event received");
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}


	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoLoaded event received");
	}
	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print( "HandleRewardBasedVideoFailedToLoad event received with message: "+ args.Message);
	}
	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoOpened event received");
	}
	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoStarted event received");
	}
	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoClosed event received");
		// A rewarded video can be shown only once, so the next one is requested as soon as this
		// one closes.
		RequestAdmobRewardVideoAds ();
	}
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		string type = args.Type;
		double amount = args.Amount;
		print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " +  type);
		// The revive is granted on the reward event, not on close, so a video closed before the
		// reward grants nothing.
		RewardVideoAdsSuccessCallBack();
	}
	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
		print("HandleRewardBasedVideoLeftApplication event received");
	}


	#endregion
}
