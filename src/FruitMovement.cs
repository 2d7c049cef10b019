using UnityEngine;

public class FruitMovement : MonoBehaviour {

	public bool cancelMovement;
	public float speed;
	private Vector3 startPosition;
	private float elapsed;

	// Use this for initialization
	void Start () {
		// the spot where the fruit was placed
		startPosition = transform.position;
	}

	// Update is called once per frame
	void Update () {
		// side to side until the pen hits it
		if (!cancelMovement) {
			elapsed += Time.deltaTime;
			transform.position = new Vector3 (startPosition.x + Mathf.Sin (elapsed * speed), startPosition.y, startPosition.z);
		}
	}
}
