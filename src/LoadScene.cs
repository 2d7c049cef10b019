using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {

	public int m_sceneNumber;
	public bool onClick;
	public bool allowClick;
	// Use this for initialization
	void Start () {
		onClick = false;
		allowClick = true;
	}
	
	// Update is called once per frame
	void Update () {
		// onClick is never reset, so the load is requested every frame until the scene changes.
		// allowClick can hold it back.
		if (onClick && allowClick) {
			SceneManager.LoadScene (m_sceneNumber);
		}
	}

	void OnMouseDown(){
		onClick = true;
	}

	public void LoadFixedScene(int sceneNumber){
		SceneManager.LoadScene (sceneNumber);
	}
}
