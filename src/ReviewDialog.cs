/*
 * Sends the player back to the level index saved under lastLevel, optionally after opening a store
 * page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReviewDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public IEnumerator WaitAndMoveBack() {
		// A zero-second wait still defers the scene load by at least one frame.
		yield return new WaitForSeconds(0.0f);
		// The key defaults to 0 if it was never saved.
		int lastLevel = PlayerPrefs.GetInt("lastLevel");
		SceneManager.LoadScene (lastLevel);
	}

	public void CallWait(){
		StartCoroutine (WaitAndMoveBack ());
	}
		
	public void callURL(){
		// The store page opens first, then the coroutine loads the saved level.
		Application.OpenURL ("market://details?id=com.fenrerex.pineapplepen");
		CallWait ();
	}
}
