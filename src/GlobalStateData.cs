using UnityEngine;

public class GlobalStateData : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static GlobalStateData Instance;

	/// <summary>
	/// The first instance survives scene loads. Copies created when its scene loads again destroy
	/// themselves, so interstitialShown keeps its value.
	/// </summary>
	void Awake() {
		// if there is not a previous static instance of a game object, in this case, this...
		if (Instance == null) {
			// ...we set it to ourselves
			DontDestroyOnLoad (gameObject);
			Instance = this;
						// set up stuff to save
			interstitialShown = false;
		} else if (Instance != this) { // ... IF WE ARE NOT INSTANTIATING THE CLASS (first time)
			Destroy (gameObject);  // ...We delete the item no matter what !
		}

	}

	public bool interstitialShown;
}
