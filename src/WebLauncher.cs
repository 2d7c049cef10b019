using UnityEngine;

public class WebLauncher : MonoBehaviour {

	public string URL;

	void OnMouseDown () {
		openURL ();
	}

	// the exit dialog's image buttons call this too
	public void openURL () {
		Application.OpenURL (URL);
	}
}
