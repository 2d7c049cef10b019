/*
 * Drives the game through Host commands and asserts on scenes, PlayerPrefs, component fields and
 * the console lines that each test captures. The static constructor copies the promotion files
 * into a temporary folder and starts a Python server on loopback. It then points HttpClient's
 * default proxy at the port the server prints and runs one menu, so that later hosts begin past
 * the first-run promotion. Each test's constructor sends Console output to a fresh StringWriter
 * and resets the ad fill flags, the platform and the quit flag. PlayerPrefs and the scripts'
 * statics carry over from test to test, so each test sets the values it reads, as RatingShown does
 * for the rating prompt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AudienceNetwork;
using Facebook.Unity;
using admob;
using Xunit;

// The game, driven through the example's host and scenes. The scripts' static state lasts the whole run,
// so the tests run one at a time, in one class.
public class GameTests {
	static string served = Directory.CreateTempSubdirectory ("promotion").FullName;
	StringWriter output = new StringWriter ();

	static GameTests () {
		// the promotion server's stand-in on loopback, reached through a proxy as in the README's run
		string stubs = Path.Combine (AppContext.BaseDirectory, "../../../../stubs");
		foreach (string file in Directory.GetFiles (Path.Combine (stubs, "promotion")))
			File.Copy (file, Path.Combine (served, Path.GetFileName (file)));
		Process server = Process.Start (new ProcessStartInfo ("python3") { ArgumentList = { Path.Combine (stubs, "serve.py"), "0", served }, RedirectStandardOutput = true });
		AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill ();
		// WWW builds a new HttpClient for each request, and such clients use this default proxy,
		// so every address the game fetches goes to the local server.
		HttpClient.DefaultProxy = new WebProxy ("http://127.0.0.1:" + server.StandardOutput.ReadLine ());
		new Host ().Run ("back"); // the run's first menu opened the promotion splash
	}

	public GameTests () {
		Console.SetOut (output);
		AdSettings.fill = false;
		Admob.fill = true;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.quit = false;
	}

	string Said {
		get { return output.ToString (); }
	}

	static int Scene {
		get { return SceneManager.GetActiveScene ().buildIndex; }
	}

	/// <summary>
	/// Builds a host on the menu, then taps start. The tap's frame and the load's extra frame leave
	/// scene 1 open, with the pen and the fruit started.
	/// </summary>
	static Host Game () {
		Host host = new Host ();
		host.Run ("tap start");
		return host;
	}

	/// <summary>
	/// Each throw flies and misses. It counts as a throw and ends any combo, so a test can reach
	/// the fifth or tenth throw without scoring.
	/// </summary>
	static void Throw (Host host, int times) {
		for (int i = 0; i < times; i++) {
			host.Run ("shoot");
			host.Run ("miss");
		}
	}

	/// <summary>
	/// hasShownDialog is a private static of PenShooter, so it lasts from host to host. Setting it
	/// to true keeps the fifth throw from leaving for the rating scene.
	/// </summary>
	static void RatingShown (bool shown) {
		typeof (PenShooter).GetField ("hasShownDialog", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, shown);
	}

	static string SpriteShown (string name) {
		Sprite sprite = GameObject.Find (name).GetComponent<SpriteRenderer> ().sprite;
		return sprite == null ? "none" : sprite.name;
	}

	[Fact]
	public void AHitScoresByComboAndTheWinningLineBringsANewFruit () {
		Host host = Game ();
		Throw (host, 1); // a new combo
		PlayerPrefs.SetInt ("SCORE", 0);
		PlayerPrefs.SetInt ("MONEY", 0);
		GameObject fruit = GameObject.FindWithTag ("FruitCollider");
		Assert.Equal (4, fruit.transform.position.y); // at a target
		float x = fruit.transform.position.x;
		host.Run ("shoot");
		Assert.NotEqual (x, fruit.transform.position.x);
		Assert.Equal (10, host.pen.rb.velocity.y);
		host.Run ("hit");
		Assert.Single (Regex.Matches (Said, "Sound sound plays"));
		x = fruit.transform.position.x;
		host.Step ();
		// After the hit the fruit no longer moves, and its joint holds the pen's body, which the
		// land command requires.
		Assert.Equal (x, fruit.transform.position.x);
		Assert.Same (host.pen.rb, fruit.GetComponent<FixedJoint2D> ().connectedBody);
		host.Run ("land");
		// The landed fruit is destroyed, so its implicit bool is false, and a new fruit replaces
		// it.
		Assert.False (fruit);
		Assert.NotNull (GameObject.FindWithTag ("FruitCollider"));
		host.Run ("shoot");
		GameObject.Find ("sound").GetComponent<PlaySound> ().playSound (); // still playing when the pen hits
		host.Run ("hit");
		// Two plays in all: the first hit's and the direct call's. The second hit finds the sound
		// still playing and adds none.
		Assert.Equal (2, Regex.Matches (Said, "Sound sound plays").Count);
		// This is the second hit in a row: 1 + 2 = 3 points and 1 + 1 = 2 money.
		Assert.Equal ("3", host.pen.scoreText.text);
		Assert.Equal (3, PlayerPrefs.GetInt ("SCORE"));
		Assert.Equal (3, PlayerPrefs.GetInt ("CURRENTSCORE"));
		Assert.Equal (2, PlayerPrefs.GetInt ("MONEY"));
		host.Run ("land");
		Throw (host, 1);
		Assert.Equal ("0", host.pen.scoreText.text);
	}

	[Fact]
	public void AComboPastTheTablesTakesTheirLastEntries () {
		Host host = Game ();
		host.Run ("shoot");
		host.Run ("hit");
		host.Run ("land");
		host.Run ("back"); // Back zeroes the combo too
		host.Run ("tap start");
		PlayerPrefs.SetInt ("MONEY", 0);
		for (int i = 0; i < 4; i++) {
			host.Run ("shoot");
			host.Run ("hit");
			host.Run ("land");
		}
		// Four hits in a row go past the three-entry tables: 1 + 2 + 5 + 5 = 13 points and 1 + 1 +
		// 2 + 2 = 6 money.
		Assert.Equal ("13", host.pen.scoreText.text);
		Assert.Equal (6, PlayerPrefs.GetInt ("MONEY"));
	}

	[Fact]
	public void TheBestScoreStaysWhenALowerRunEnds () {
		Host host = Game ();
		Throw (host, 1);
		PlayerPrefs.SetInt ("SCORE", 100);
		host.Run ("shoot");
		host.Run ("hit");
		// The stored best of 100 stays; only this run's score of one hit goes to CURRENTSCORE.
		Assert.Equal (100, PlayerPrefs.GetInt ("SCORE"));
		Assert.Equal (1, PlayerPrefs.GetInt ("CURRENTSCORE"));
	}

	[Fact]
	public void TheFifthThrowOpensTheRatingPromptOnceARun () {
		RatingShown (false);
		Host host = Game ();
		Throw (host, 5);
		// Five throws take the player to scene 4, with scene 1 noted as the level to return to.
		Assert.Equal (4, Scene);
		Assert.Equal (1, PlayerPrefs.GetInt ("lastLevel"));
		host.Run ("tap later");
		Assert.Equal (1, Scene);
		Assert.DoesNotContain ("OpenURL", Said);
		// The flag is cleared again so that the next five throws prompt once more. The third batch
		// comes with the flag set, so the player stays in scene 1.
		RatingShown (false);
		Throw (host, 5);
		host.Run ("tap rate");
		Assert.StartsWith ("market://details?id=", Application.lastURL);
		Assert.Equal (1, Scene);
		Throw (host, 5);
		Assert.Equal (1, Scene);
	}

	[Fact]
	public void EveryTenthThrowShowsAdMobsInterstitialAndLoadsAnother () {
		// Set so that the fifth throw stays in scene 1 and all ten throws can run.
		RatingShown (true);
		Host host = Game ();
		Throw (host, 9);
		Assert.DoesNotContain ("AdMob interstitial shown", Said);
		Throw (host, 1);
		Assert.Contains ("AdMob interstitial shown", Said);
		// Showing clears readiness, and Admob answers a load on a later frame, so being ready
		// again means another interstitial was loaded.
		Assert.True (Admob.Instance ().isInterstitialReady ());
	}

	[Fact]
	public void TheInterstitialIsFacebooksWhenAdMobsIsNotReady () {
		RatingShown (true);
		Admob.fill = false;
		AdSettings.fill = true;
		Host host = Game ();
		Throw (host, 10);
		Assert.Contains ("Audience Network interstitial shown", Said);
		Assert.DoesNotContain ("AdMob interstitial shown", Said);
	}

	[Fact]
	public void AdMobsFailureRetriesFacebookAndTheAdsGoWithTheScene () {
		Admob.fill = false;
		Host host = Game ();
		// At least two failure lines appear, since neither network fills.
		Assert.True (Regex.Matches (Said, "Interstitial ad failed to load").Count >= 2);
		host.Run ("back");
		Assert.Contains ("Audience Network banner removed", Said);
		Assert.Contains ("AdMob banner defaultBanner removed", Said);
		output.GetStringBuilder ().Clear ();
		host.Run ("tap start");
		Assert.Single (Regex.Matches (Said, "handler onAdmobEvent---onAdFailedToLoad")); // the last scene's banner no longer answers
		// an interstitial to show on load shows when AdMob's loads
		Admob.fill = true;
		GameObject banner = new GameObject ("banner");
		// The banner starts inactive, as in the host, so Awake runs after showInterstitialOnLoad
		// is set.
		banner.SetActive (false);
		banner.AddComponent<Banner> ().showInterstitialOnLoad = true;
		banner.SetActive (true);
		host.Step ();
		Assert.Contains ("AdMob interstitial shown", Said);
	}

	[Fact]
	public void TheBannerIsFacebooksWhenItFillsElseAdMobs () {
		AdSettings.fill = true;
		Game ();
		// 1870 is the default screen height of 1920, less 50.
		Assert.Contains ("Audience Network banner shown at y 1870", Said);
		Assert.DoesNotContain ("AdMob banner defaultBanner shown", Said);
		AdSettings.fill = false;
		Game ();
		Assert.Contains ("AdMob banner defaultBanner shown: SmartBanner BOTTOM_CENTER", Said);
	}

	[Fact]
	public void TheGameLogsItsActivationAndPausesWhileFacebookHidesIt () {
		FB.IsInitialized = false; // as at the start of a run
		Game ();
		Assert.Contains ("Facebook app event fb_mobile_activate_app 1", Said);
		// onHideUnity is set only once the game has called FB.Init.
		FB.onHideUnity (false);
		Assert.Equal (0, Time.timeScale);
		// Setting the scale back matters: Time.timeScale is static, and at 0 every later frame's
		// deltaTime would also be 0.
		FB.onHideUnity (true);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void TheMenuTakesItsPromotionFromTheGamesOwnBlock () {
		GlobalStateData.Instance.interstitialShown = false; // as at the start of a run
		Host host = new Host ();
		// With interstitialShown cleared, the menu moves on to the promotion scene at once.
		Assert.Equal (3, Scene);
		host.Run ("back");
		Assert.Equal (0, Scene);
		// 32 is the width read from the header of a served PNG.
		Assert.Equal (32, GameObject.Find ("icon2").GetComponent<SpriteRenderer> ().sprite.texture.width);
		Assert.Equal ("market://details?id=com.example.five", GameObject.Find ("icon2").GetComponent<WebLauncher> ().URL);
		host.Run ("back");
		GameObject image = GameObject.Find ("exit3");
		Assert.Equal (48, image.GetComponent<Image> ().sprite.texture.height);
		Assert.Equal ("market://details?id=com.example.six", image.GetComponent<WebLauncher> ().URL);
	}

	[Fact]
	public void AMalformedFirstLineTurnsEveryFlagOff () {
		string file = Path.Combine (served, "promotion.txt");
		string sample = File.ReadAllText (file);
		// the game's block undoes what the generic lines set
		File.WriteAllText (file, sample.Replace ("com.example.pen\nsplashinter_true-splashicons_true-", "com.example.pen\nsplashinter_true-splashicons_true"));
		try {
			GlobalStateData.Instance.interstitialShown = false;
			Host host = new Host ();
			Assert.Equal (0, Scene);
			Assert.Equal ("none", SpriteShown ("icon1"));
			host.Run ("back");
			Assert.Null (GameObject.Find ("exitDialog"));
		} finally {
			File.WriteAllText (file, sample);
			// Restores the file and the flag so that later hosts start on the menu as before.
			GlobalStateData.Instance.interstitialShown = true;
		}
	}

	[Fact]
	public void BackOpensTheExitDialogAndYesQuits () {
		Host host = new Host ();
		host.Run ("back");
		Assert.NotNull (GameObject.Find ("exitDialog"));
		Assert.Null (GameObject.Find ("start"));
		host.Run ("tap no");
		Assert.Null (GameObject.Find ("exitDialog"));
		Assert.NotNull (GameObject.Find ("start"));
		host.Run ("back");
		Application.platform = RuntimePlatform.Android;
		host.Run ("tap yes");
		// On Android, yes moves the task to the back through AndroidJavaObject, which logs the
		// call, instead of quitting.
		Assert.Contains ("moveTaskToBack (True)", Said);
		Assert.False (Application.quit);
		Application.platform = RuntimePlatform.LinuxPlayer;
		host.Run ("back");
		host.Run ("tap yes");
		Assert.True (Application.quit);
		Assert.Null (GameObject.Find ("exitDialog"));
	}

	[Fact]
	public void TappingAPromotedIconOpensItsStorePage () {
		Host host = new Host ();
		// icon1 is not a registered button, so the tap reaches WebLauncher.OnMouseDown.
		host.Run ("tap icon1");
		Assert.Equal ("market://details?id=com.example.four", Application.lastURL);
	}

	[Fact]
	public void TheMoneyTextFollowsTheMoneyEveryFrame () {
		Host host = Game ();
		PlayerPrefs.SetInt ("MONEY", 42);
		host.Step ();
		Assert.Equal ("$ 42", GameObject.Find ("money").GetComponent<Text> ().text);
	}

	[Fact]
	public void TheCharactersPartsComeFromTheScore () {
		Host host = Game ();
		PlayerPrefs.SetInt ("CURRENTSCORE", 9);
		host.Run ("tap character");
		// At a score of 9, below the weight of 10, only the normal sprites come up.
		Assert.Equal ("eyes", SpriteShown ("eyes"));
		Assert.Equal ("hat", SpriteShown ("accessory1"));
		PlayerPrefs.SetInt ("CURRENTSCORE", 10);
		string seen = "";
		// Reloads forty times and collects each pick, since one load need not show every choice.
		for (int i = 0; i < 40; i++) {
			host.Run ("back");
			host.Run ("tap character");
			seen += SpriteShown ("eyes") + "|" + SpriteShown ("accessory1") + "|";
		}
		Assert.Contains ("thug eyes", seen);
		Assert.Contains ("crown", seen);
		Assert.Contains ("none", seen); // a choice past the accessories
	}

	[Fact]
	public void ScenesLoadFromTapsButtonsAndBack () {
		Host host = Game ();
		Assert.Equal (1, Scene);
		LoadScene character = GameObject.Find ("character").GetComponent<LoadScene> ();
		// With allowClick off, the tap loads nothing. LoadFixedScene then asks for scene 2, which
		// loads at the end of the next frame.
		character.allowClick = false;
		host.Run ("tap character");
		Assert.Equal (1, Scene);
		character.LoadFixedScene (2);
		host.Step ();
		Assert.Equal (2, Scene);
		host.Run ("back");
		Assert.Equal (1, Scene);
	}

	[Fact]
	public void TheCameraIsLetterboxedOrPillarboxedToNineBySixteen () {
		new Host (1080, 2400);
		Rect tall = GameObject.Find ("camera").GetComponent<Camera> ().rect;
		// 1080 / 2400 = 0.45 against 9 / 16 = 0.5625 gives a height of 0.45 / 0.5625 = 0.8, with
		// bars of 0.1 above and below.
		Assert.Equal (0.8, tall.height, 3);
		Assert.Equal (0.1, tall.y, 3);
		new Host (1600, 1920);
		Rect wide = GameObject.Find ("camera").GetComponent<Camera> ().rect;
		// 1600 / 1920 ≈ 0.833 is wider than 9 / 16, so the width is 0.5625 / 0.833 = 0.675 and x =
		// (1 − 0.675) / 2 = 0.1625.
		Assert.Equal (0.675, wide.width, 3);
		Assert.Equal (0.1625, wide.x, 3);
	}

	[Fact]
	public void OneGlobalStateLivesThroughSceneLoads () {
		Host host = new Host ();
		GlobalStateData state = GlobalStateData.Instance;
		host.Run ("tap start");
		host.Run ("back");
		Assert.Same (state, GlobalStateData.Instance);
		// Scene 0 builds a new state object on each visit, yet only one GlobalStateData is left.
		Assert.Single (GameObject.FindObjectsOfType<GlobalStateData> ());
	}
}
