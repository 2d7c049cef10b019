/*
 * Downloads a plain-text promotion file when the scene starts and reads three flags and the names
 * of three promoted apps and their icons from it. downloadFileAndScan first applies the shared
 * block at the top of the file, then any block headed by this app's packageName, so a matching
 * block overrides the shared values. The flags decide three things: whether a splash scene is
 * loaded once per session, whether icon images are downloaded into the sprites and exit-dialog
 * images, and which exit dialog the back key opens. The parsed values live in private fields that
 * the coroutines and Update read later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadCrossadSystem : MonoBehaviour {
	public GameObject exitDialogWithIcons;
	public GameObject exitDialogWithoutIcons;
	public GameObject startButton;
	public string packageName;
	bool splashhinter;
	bool splashicons;
	bool exiticons;
	string sIcon1, sIcon2, sIcon3, referredAppIcon1, referredAppIcon2, referredAppIcon3;
	public SpriteRenderer icon1;
	public SpriteRenderer icon2;
	public SpriteRenderer icon3;

	public Image eIcon1;
	public Image eIcon2;
	public Image eIcon3;

	public int sceneNumber;
	// Use this for initialization
	void Start () {
		// Both dialogs start hidden, and Update reveals one of them. Until the download has been
		// parsed, exiticons is false, so the back key opens the dialog without icons.
		exitDialogWithIcons.SetActive (false);
		exitDialogWithoutIcons.SetActive (false);
		StartCoroutine (downloadFileAndScan("http://ads.example/promotion.txt"));
	}

	public void exitButtonClickedNo(){
		exitDialogWithIcons.SetActive (false);
		exitDialogWithoutIcons.SetActive (false);
		// Cancelling brings back the start button that Update hid when it opened a dialog.
		startButton.SetActive (true);
	}

	public void exitButtonClickedYes(){
		exitDialogWithIcons.SetActive (false);
		exitDialogWithoutIcons.SetActive (false);
		startButton.SetActive (true);
		Quit ();
	}

	// Update is called once per frame
	void Update () {
		// On Android, is like "onBackPressed"
		if (Input.GetKeyUp(KeyCode.Escape) && exiticons)
		{
			// The Escape key is the Android back key. exiticons, set from the downloaded file,
			// chooses the dialog that shows the promoted-app icons.
			startButton.SetActive (false);
			exitDialogWithIcons.SetActive (true);
		}
		else if (Input.GetKeyUp(KeyCode.Escape))
		{
			startButton.SetActive (false);
			exitDialogWithoutIcons.SetActive (true);
		}
	}

	void Quit(){
		// On Android the activity is moved to the background instead of the process being ended,
		// so the app stays in the task list.
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaObject activity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
			activity.Call<bool>("moveTaskToBack", true);
		} else {
			Application.Quit(); // original code to quit Unity player
		}
	}

	void OnMouseDown(){
		Debug.Log("Pressed left click, casting ray.");
	}
		
	/// <summary>
	/// Loads one image into both the splash SpriteRenderer and the exit-dialog Image. Both holders
	/// need a WebLauncher component, and its URL becomes a store details link for the referred app.
	/// </summary>
	IEnumerator downloadImg(string url, SpriteRenderer holder, string referredApp, Image exitIcon){
		// The 1x1 texture is only a placeholder. LoadImageIntoTexture resizes it to the downloaded
		// image, and the sprite covers the full image with a centred pivot.
		Texture2D texture = new Texture2D(1, 1);
		WWW www = new WWW(url);
		yield return www;
		www.LoadImageIntoTexture(texture);
		Sprite image = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f));
			holder.sprite = image;
		holder.GetComponent<WebLauncher>().URL = "market://details?id=" + referredApp;
		exitIcon.sprite = image;
		exitIcon.GetComponent<WebLauncher> ().URL = "market://details?id=" + referredApp;
	}

	IEnumerator downloadFileAndScan (string url) {		
		WWW www = new WWW(url);
		yield return www;
		Debug.Log(www.text);
		// The order matters: the shared block is applied first, so a block for this app's package
		// that is found later overwrites the shared values.
		getDataWithGenericInfo(www.text);
		getDataWithSpecificInfo(www.text);
		// GlobalStateData.Instance survives scene loads, so this splash scene opens at most once
		// per app session, and only when the file turns it on.
		if (!GlobalStateData.Instance.interstitialShown && splashhinter) {
			SceneManager.LoadScene (sceneNumber);
			GlobalStateData.Instance.interstitialShown = true;
		}
		// Starts three downloads that run side by side. Each one fills its own sprite and exit
		// icon when it finishes.
		if (splashicons) {
			Debug.Log ("STARTING DOWNLOAD OF IMAGES");
			StartCoroutine (downloadImg ("http://ads.example/" + sIcon1 + ".png", icon1, referredAppIcon1, eIcon1));
			StartCoroutine (downloadImg ("http://ads.example/" + sIcon2 + ".png", icon2, referredAppIcon2, eIcon2));
			StartCoroutine (downloadImg ("http://ads.example/" + sIcon3 + ".png", icon3, referredAppIcon3, eIcon3));
		}
	}

	/// <summary>
	/// Only the exact lowercase text "true" gives true. "True", "true " and any other value give
	/// false.
	/// </summary>
	bool str2bool(string str){
		bool resultState = false;
		if (str.Equals ("true")) {
			resultState = true;
		}
		return resultState;
	}
		
	// return available data from a promotion file
	void getDataWithSpecificInfo(string file){
		// get lines of file
		string[] lines = file.Split ('\n');
		int cLine = 3;
		int totalLines = lines.Length;
		// Each specific block has four lines: a package name, then three lines in the same format
		// as the shared block. A single blank line in front of a block is stepped over before the
		// comparison.
		while (cLine < totalLines) {
			// if new line detected
			if (lines [cLine].Equals (string.Empty))
				cLine++;
			if (cLine >= totalLines)
				break;

			// compare if they have the same package
			if (packageName.Equals (lines [cLine])) {
				// add +1 to skip from the beginning
				getDataWithGenericInfo (removeLinesFromStr (file, cLine + 1));
				break;
			}

			// skip specific info lines
			cLine += 4;
		}

	}

	/// <summary>
	/// Returns the lines from index lines onward, each ending in a newline. When lines is equal to
	/// or greater than the number of lines, the result is empty.
	/// </summary>
	string removeLinesFromStr(string str, int lines){
		string[] splittedStr = str.Split ('\n');
		string strResult = string.Empty;
		if (splittedStr.Length >= lines) {
			for (int x = lines; x < splittedStr.Length; x++) {
				strResult += splittedStr [x] + "\n";
			}
		}
		return strResult;
	}

	void getDataWithGenericInfo(string file){
		string[] lines = file.Split ('\n');
		// When there are fewer than three lines, nothing is changed and earlier values stay in
		// place.
		if (lines.Length >= 3) {
			string[] states = lines [0].Split ('-');
			if (states.Length == 3) {
				
			
				string splashHinterString = states[0];
				Debug.Log("Configuring first line " + splashHinterString);
				string splashIconString = states[1];
				Debug.Log("Configuring first line " + splashIconString);
				string exitIconString = states[2];
				Debug.Log("Configuring first line " + exitIconString);

				string[] splashHinterParts = splashHinterString.Split('_');
				string[] splashIconParts = splashIconString.Split('_');
				string[] exitIconParts = exitIconString.Split('_');

				// A flag part that does not split into exactly two pieces on '_' leaves that flag
				// at its previous value. A wrong number of dash-separated parts turns all three
				// flags off.
				if (splashHinterParts.Length == 2) {					
					splashhinter = str2bool (splashHinterParts[1]);
				}
				if (splashIconParts.Length == 2) {					
					splashicons = str2bool (splashIconParts[1]);
				}
				if (exitIconParts.Length == 2) {					
					exiticons = str2bool (exitIconParts[1]);
				}

				Debug.Log ("splashinter " + splashhinter + "-splashicon " + splashicons + "-exiticons" +exiticons);
			} else {
				splashhinter = false;
				splashicons = false;
				exiticons = false;
			}
			string[] referredApps = lines [1].Split ('-');
			if (referredApps.Length == 3) {

				string referredApp1String = referredApps [0];
				string referredApp2String = referredApps [1];
				string referredApp3String = referredApps [2];
		
				Debug.Log("Configuring second line " + referredApp1String);
				Debug.Log("Configuring second line " + referredApp2String);
				Debug.Log("Configuring second line " + referredApp3String);

				referredAppIcon1 = referredApp1String;
				referredAppIcon2 = referredApp2String;
				referredAppIcon3 = referredApp3String;

				Debug.Log ("App1 " + referredAppIcon1 + "-App2 " + referredAppIcon2 + "-App3" + referredAppIcon3);
			} else {
				// Empty names here still build store links and icon paths later if splashicons is
				// on.
				referredAppIcon1 = string.Empty;
				referredAppIcon2 = string.Empty;
				referredAppIcon3 = string.Empty;
			}
			string[] icons = lines [2].Split ('-');
			if (icons.Length == 4) {

				string connexionString = icons[0];
				string iconString1 = icons[1];
				string iconString2 = icons[2];
				string iconString3 = icons[3];
		
				Debug.Log("Configuring third line " + connexionString);
				Debug.Log("Configuring third line " + iconString1);
				Debug.Log("Configuring third line " + iconString2);
				Debug.Log("Configuring third line " + iconString3);

				sIcon1 = iconString1;
				sIcon2 = iconString2;
				sIcon3 = iconString3;

				Debug.Log ("Icon1 " + sIcon1 + "-Icon2 " + sIcon2 + "-Icon3" + sIcon3);
			} else {
				sIcon1 = string.Empty;
				sIcon2 = string.Empty;
				sIcon3 = string.Empty;
			}
		}
	}
}
