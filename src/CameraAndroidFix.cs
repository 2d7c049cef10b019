/*
 * Letterboxes or pillarboxes the attached camera once at start, so the drawn area keeps a 9:16
 * portrait shape and is centred on any screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraAndroidFix : MonoBehaviour {

	public Canvas canvas;

	// Use this for initialization
	void Start () {
		float targetaspect = 9.0f/16.0f;
		float windowaspect = (float)Screen.width/Screen.height;
		float scaleheight = windowaspect/targetaspect;
		Camera camera = GetComponent<Camera>();
		// Example: a 1080x2400 screen gives windowaspect 0.45 and scaleheight 0.8, so the viewport
		// keeps full width, uses 80% of the height and starts at y 0.1, leaving equal bars above
		// and below. Wider screens take the other branch and shrink the width instead.
		if (scaleheight<1.0f)  
		{  
			Rect rect = camera.rect;

			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;

			camera.rect = rect;  
		}
		else 
		{
			float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;

			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;

			camera.rect = rect;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
