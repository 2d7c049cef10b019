// Stand-in for Facebook's Audience Network SDK: not the SDK. No ads are fetched;
// AdSettings.fill says whether the network fills, and what is shown or removed is logged.
using System;
using UnityEngine;

namespace AudienceNetwork {
	public enum AdSize { BANNER_HEIGHT_50 }

	public static class AdSettings {
		public static bool fill = false;

		public static void AddTestDevice (string deviceIdHash) {
		}
	}

	public class AdView {
		public Action AdViewDidLoad, AdViewWillLogImpression, AdViewDidClick;
		public Action<string> AdViewDidFailWithError;
		bool disposed;

		public AdView (string placementId, AdSize size) {
		}

		public static implicit operator bool (AdView adView) {
			return adView != null && !adView.disposed;
		}

		public void Register (GameObject gameObject) {
		}

		/// <summary>
		/// Calls back before returning and makes no request. The real SDK loads the ad over the
		/// network and calls back later.
		/// </summary>
		public void LoadAd () {
			if (AdSettings.fill)
				AdViewDidLoad ();
			else
				AdViewDidFailWithError ("No fill");
		}

		public void Show (double y) {
			Debug.Log ("Audience Network banner shown at y " + y);
		}

		public void Dispose () {
			disposed = true;
			Debug.Log ("Audience Network banner removed");
		}
	}

	public class InterstitialAd {
		public Action InterstitialAdDidLoad, InterstitialAdWillLogImpression, InterstitialAdDidClick, InterstitialAdDidClose;
		public Action<string> InterstitialAdDidFailWithError;

		public InterstitialAd (string placementId) {
		}

		public void Register (GameObject gameObject) {
		}

		public void LoadAd () {
			if (AdSettings.fill)
				InterstitialAdDidLoad ();
			else
				InterstitialAdDidFailWithError ("No fill");
		}

		// the player closes it
		public void Show () {
			Debug.Log ("Audience Network interstitial shown");
			InterstitialAdDidClose ();
		}

		public void Dispose () {
		}
	}
}

namespace AudienceNetwork.Utility {
	public static class AdUtility {
		public static double height () {
			return Screen.height;
		}
	}
}
