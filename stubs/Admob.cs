// Stand-in for the AdMob plugin: not the plugin. No ads are fetched; Admob.fill says whether
// the network fills, an interstitial's load is answered on the next frame, and what is shown is logged.
using UnityEngine;

namespace admob {
	public enum AdSize { SmartBanner }

	public enum AdPosition { BOTTOM_CENTER }

	public static class AdmobEvent {
		public const string onAdLoaded = "onAdLoaded", onAdFailedToLoad = "onAdFailedToLoad", onAdClosed = "onAdClosed";
	}

	public delegate void AdmobEventHandler (string eventName, string msg);

	public class Admob {
		public static bool fill = true;
		static Admob instance = new Admob ();
		public event AdmobEventHandler interstitialEventHandler;
		bool interstitialReady;

		public static Admob Instance () {
			return instance;
		}

		public void initAdmob (string bannerID, string interstitialID) {
		}

		public void showBannerRelative (AdSize size, AdPosition position, int marginY, string instanceName) {
			if (fill)
				Debug.Log ("AdMob banner " + instanceName + " shown: " + size + " " + position);
		}

		public void removeBanner (string instanceName) {
			Debug.Log ("AdMob banner " + instanceName + " removed");
		}

		public void loadInterstitial () {
			Engine.later += () => {
				interstitialReady = fill;
				interstitialEventHandler?.Invoke (fill ? AdmobEvent.onAdLoaded : AdmobEvent.onAdFailedToLoad, "");
			};
		}

		public bool isInterstitialReady () {
			return interstitialReady;
		}

		// the player closes it
		public void showInterstitial () {
			interstitialReady = false;
			Debug.Log ("AdMob interstitial shown");
			interstitialEventHandler?.Invoke (AdmobEvent.onAdClosed, "");
		}
	}
}
