/*
 * Plays the attached AudioSource when asked, but not while it is already playing.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	AudioSource audioSource;

	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
	}
	
	public void playSound () {
		if (!audioSource.isPlaying) {
			audioSource.Play ();
		}
	}
}
