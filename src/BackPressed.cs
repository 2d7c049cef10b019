using UnityEngine;
using UnityEngine.SceneManagement;

public class BackPressed : MonoBehaviour {
	public int sceneToLoad;
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// On Android, is like "onBackPressed"
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is the Android back key; this loads the scene by build index.
			SceneManager.LoadScene (sceneToLoad);
		}
	}
}
