// Stand-in for the Facebook SDK (Facebook.Unity): not the SDK. Init succeeds at once and app events are logged;
// onHideUnity is kept for when the SDK hides and shows the game.
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate ();

	public delegate void HideUnityDelegate (bool isUnityShown);

	public static class FB {
		public static bool IsInitialized;
		public static HideUnityDelegate onHideUnity;

		public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
			IsInitialized = true;
			FB.onHideUnity = onHideUnity;
			onInitComplete ();
		}

		public static void ActivateApp () {
			Debug.Log ("Facebook app activated");
		}

		public static void LogAppEvent (string logEvent, float valueToSum) {
			Debug.Log ("Facebook app event " + logEvent + " " + valueToSum);
		}
	}
}
