using UnityEngine;
using AudienceNetwork;
using Facebook.Unity;
using admob;

/// <summary>
/// Banner.
/// Standard banner of facebook. Now with admob mediation (failover technique)
/// </summary>
public class Banner : MonoBehaviour
{
	private AdView adView;
	private InterstitialAd interstitialAd;

	private bool isLoaded;

	public bool showInterstitialOnLoad=false; 	// set to true for automatic interstitial display

	public bool dontDestroyOnReset; // set to true if banner is moveable between scenes

	/// <summary>
	/// Static, so it survives scene loads. It is set only when dontDestroyOnReset is true, so only
	/// then is the banner chain requested once per app run.
	/// </summary>
	private static bool doneOnce = false; // banner already loaded

	private string admobBannerID = "YOUR_ADMOB_BANNER_ID";
	private string admobIntersID = "YOUR_ADMOB_INTERSTITIAL_ID";
	private string facebookBannerID = "YOUR_FACEBOOK_BANNER_PLACEMENT_ID";
	private string facebookIntersID = "YOUR_FACEBOOK_INTERSTITIAL_PLACEMENT_ID";

	public bool useFacebookEventLogger;
	// request facebook banner
	void Awake ()
	{
		
		// The banner chain runs only until doneOnce is set, but the interstitial chain runs on
		// every Awake.
		if(!doneOnce)
			RequestBannerChain();
		RequestInterstitialChain ();
		if (dontDestroyOnReset) {
			doneOnce = true;
		}

		// FACEBOOK analytics for APP INSTALL for mobile ads conversion

		if (useFacebookEventLogger) {
			if (!FB.IsInitialized) {
				FB.Init(InitCallback, OnHideUnity);
			} else {
				// Already initialized, signal an app activation App Event
				Debug.Log ("FB initialized, proceeding to activate the app...");
				FB.ActivateApp ();
				FB.LogAppEvent ("fb_mobile_activate_app", 1);
			}
		}
	}


	void RequestBannerChain(){
		// initialize also admob
		admob.Admob.Instance().initAdmob(admobBannerID, admobIntersID);
		// Create a fb banner
		adView = new AdView (facebookBannerID, AudienceNetwork.AdSize.BANNER_HEIGHT_50);

		// Register the ad view for ad events.
		adView.Register (this.gameObject);

		// Set delegates to get notified on changes or when the user interacts with the ad.
		adView.AdViewDidLoad = (delegate() {
			Debug.Log ("Ad view loaded.");
			// The offset of 50 matches the BANNER_HEIGHT_50 size requested above.
			adView.Show(AudienceNetwork.Utility.AdUtility.height()-50);
		});
		adView.AdViewDidFailWithError = (delegate(string error) {
			Debug.Log ("Ad view failed to load with error: " + error);
			Debug.Log("Proceding to load admob...");
			// When the Facebook banner fails, an AdMob smart banner is shown under the name
			// "defaultBanner", which OnDestroy removes.
			admob.Admob.Instance().showBannerRelative(admob.AdSize.SmartBanner, admob.AdPosition.BOTTOM_CENTER, 0, "defaultBanner");
		});
		adView.AdViewWillLogImpression = (delegate() {
			Debug.Log ("Ad view logged impression.");
		});
		adView.AdViewDidClick = (delegate() {
			Debug.Log ("Ad view clicked.");
		});

		// Initiate a request to load an ad.
		adView.LoadAd ();

	}


	void OnDestroy() {
		// Dispose of banner ad when the scene is destroyed
		if(!dontDestroyOnReset){
			if(adView)
				adView.Dispose();
			admob.Admob.Instance().removeBanner("defaultBanner");
		}
		// Dispose of interstitial ad when the scene is destroyed
		admob.Admob.Instance().interstitialEventHandler -= onInterstitialEvent;
		if (interstitialAd != null)
			interstitialAd.Dispose ();
	}



	public void RequestInterstitialChain(){
		// Create the interstitial unit with a placement ID generated from
		// the Audience Network Placement Tool (https://developers.facebook.com/tools/placements).
		interstitialAd = new InterstitialAd (facebookIntersID);
		AdSettings.AddTestDevice ("YOUR_TEST_DEVICE_HASH");

		// Register the ad for callbacks and notifications.
		interstitialAd.Register (this.gameObject);

		// Set delegates to get notified on changes or when the user interacts with the ad.
		interstitialAd.InterstitialAdDidLoad = (delegate() {
			Debug.Log("Interstitial ad loaded.");
			// This flag is the only readiness check ShowInterstitialChain makes for Facebook.
			isLoaded = true;
			if(showInterstitialOnLoad){
				showInterstitialOnLoad = false;
				ShowInterstitialChain();
			}
		});

		interstitialAd.InterstitialAdDidFailWithError = (delegate(string error) {
			Debug.Log("Interstitial ad failed to load with error: " + error);
			Debug.Log("Trying to load admob...");
			admob.Admob.Instance().interstitialEventHandler -= onInterstitialEvent; // once, however often it fails
			admob.Admob.Instance().interstitialEventHandler += onInterstitialEvent;
		});
		interstitialAd.InterstitialAdWillLogImpression = (delegate() {
			Debug.Log("Interstitial ad logged impression.");
		});
		interstitialAd.InterstitialAdDidClick = (delegate() {
			Debug.Log("Interstitial ad clicked.");
		});
		interstitialAd.InterstitialAdDidClose = (delegate() {
			// Reload after closing so the next ShowInterstitialChain has a Facebook ad to fall
			// back on.
			interstitialAd.LoadAd();

		});
		// start loading admob interstitial
		admob.Admob.Instance().loadInterstitial();
		// For auto play video ads, it's recommended to load the ad
		// at least 30 seconds before it is shown

		interstitialAd.LoadAd ();


		// If AdMob already has an ad ready, show it now instead of waiting for a load callback.
		if(showInterstitialOnLoad && admob.Admob.Instance().isInterstitialReady()){
			showInterstitialOnLoad = false;
			ShowInterstitialChain ();
		}
	}
		
	/// <summary>
	/// Subscribed only after a Facebook interstitial fails. It keeps AdMob reloading after each
	/// close and retries Facebook when AdMob fails to load.
	/// </summary>
	private void onInterstitialEvent(string eventName, string msg){
		Debug.Log("handler onAdmobEvent---"+ eventName +"   " + msg);
		if (eventName == AdmobEvent.onAdClosed) {
			Admob.Instance().loadInterstitial(); // load another
		}
		if (eventName == AdmobEvent.onAdFailedToLoad) {
			interstitialAd.LoadAd ();
		}
		if (eventName == AdmobEvent.onAdLoaded && showInterstitialOnLoad) {
			// Cleared first so a later load event cannot show a second interstitial.
			showInterstitialOnLoad = false;
			ShowInterstitialChain ();
		}
	}
		
		
	/// <summary>
	/// Prefers AdMob and falls back to Facebook only if its ad has loaded. If neither is ready,
	/// nothing is shown.
	/// </summary>
	public void ShowInterstitialChain(){
		Debug.Log("Trying to load interstitials...");
		if (admob.Admob.Instance().isInterstitialReady()) {
			Debug.Log("Trying to load admob...");
			admob.Admob.Instance().showInterstitial ();
		} else{
			Debug.Log("AdmobFailed, trying to load facebook...");
			if (isLoaded) {
				interstitialAd.Show ();
				isLoaded = false; // when this is false, a new request is made on didclose()
			}
		}

		// can't load ads at the same time for facebook
	}
//-----------------------------------------------FACEBOOK TRACKER-------------------------------------------------
	private void InitCallback(){
		if (FB.IsInitialized) {
			FB.ActivateApp ();
			FB.LogAppEvent ("fb_mobile_activate_app", 1);
			Debug.Log ("SDK initialized :D");
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// Pauses game time while the Facebook overlay hides the game.
	/// </summary>
	private void OnHideUnity(bool isGameShown){
		if (!isGameShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}
}
