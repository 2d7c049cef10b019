/*
 * Runs the pen-throwing loop. shoot() launches the pen straight up at a constant speed. Hitting a
 * fruit pins the fruit to the pen with a joint and pays combo rewards, and hitting the catcher
 * resets combo and score. When the pen reaches the winning trigger, the fruit is destroyed, a new
 * random fruit is placed on a random target and the pen goes back to its start. Each reset counts
 * a throw, which can open a dialog scene or an interstitial from the Banner component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AudienceNetwork;
using admob;

public class PenShooter : MonoBehaviour {

	public float speed;
	public Rigidbody2D rb;
	private bool shooted;
	private bool inputDisabled;
	private Vector3 originalPosition;
	private Quaternion originalRotation;
	private GameObject fruitCollided;
	public int[] comboScore;
	public int[] comboMoney;
	public GameObject[] target;

	public GameObject prefab1;
	public GameObject prefab2;
	public GameObject prefab3;
	public GameObject prefab4;

	/// <summary>
	/// These statics stay alive across scene reloads, so combo and score carry over until a miss or
	/// the back key clears them. hasShownDialog lasts for the whole app session.
	/// </summary>
	private static int combo;
	private static int score;
	public Text scoreText;
	private static bool hasShownDialog;
	private int nThrown;
	// Use this for initialization

	public GameObject bannerGO;
	public GameObject successSound;
	void Start () {
		scoreText.text = ""+score;
		rb = GetComponent<Rigidbody2D> ();
		shooted = false;
		originalPosition = transform.position;
		originalRotation = transform.rotation;
		GameObject fruit = Instantiate (selectWhatToInstantiate());
		int targetselection = UnityEngine.Random.Range (0, target.Length);
		fruit.transform.position = target [ targetselection ].transform.position;
		inputDisabled = false;
		nThrown = 0;
	}

	GameObject selectWhatToInstantiate(){
		// Random.Range with int arguments excludes the upper bound, so whattospawn is 0 to 3, one
		// value for each prefab.
		int whattospawn = UnityEngine.Random.Range (0, 4);
		if (whattospawn == 0) {
			return prefab1;
		} else if (whattospawn == 1) {
			return prefab2;
		} else if (whattospawn == 2) {
			return prefab3;
		} else if (whattospawn == 3) {
			return prefab4;
		} else {
			return prefab1;
		}
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			combo = 0; 
			score = 0;
			scoreText.text = ""+score;
			ResetGame();
		}
	}

	void FixedUpdate(){
		// The velocity is set again on every physics step while shooted is true, so gravity and
		// drag can't slow the pen.
		if (shooted) {
			rb.isKinematic = false;
			rb.velocity = new Vector2 (0, speed);
		}
	}
		
	public void shoot(){
		if (!inputDisabled) {
			inputDisabled = true;
			shooted = true;
		}
	}

	public void OnCollisionEnter2D(Collision2D collision)
	{
		// The catcher counts as a miss, so the combo and the running score are cleared before the
		// pen is reset.
		if(collision.gameObject.tag == "PenCatcherCollider"){
			
			combo = 0; 
			score = 0;
			scoreText.text = ""+score;
			ResetGame();
		}
		if(collision.gameObject.tag == "FruitCollider"){

			// PlaySound
			successSound.GetComponent<PlaySound> ().playSound ();

			// The joint ties the fruit to the pen, then gravity, a force and a spin let the fruit
			// swing off while the pen stops.
			collision.gameObject.GetComponent<FixedJoint2D>().enabled = true;
			collision.gameObject.GetComponent<FixedJoint2D>().connectedBody = rb;

			collision.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
			collision.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
			collision.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
			collision.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(200,500));
			collision.gameObject.GetComponent<Rigidbody2D>().AddTorque(-50);

			collision.gameObject.GetComponent<FruitMovement>().cancelMovement = true;
			rb.isKinematic = false;
			rb.velocity = new Vector2 (0, 0);
			rb.angularVelocity = 0;
			shooted = false;
			fruitCollided = collision.gameObject;
			giveRewardsAccordingToCombo ();
		}
	}

	/// <summary>
	/// Rewards grow with the combo and then stay at the last table entry. With comboScore {1,2,5},
	/// four hits in a row add 1, 2, 5 and 5. comboMoney works the same way.
	/// </summary>
	void giveRewardsAccordingToCombo(){
		int lastScore = PlayerPrefs.GetInt ("SCORE", 0);
		combo++;
		if (combo - 1 >= comboScore.Length) {
			score += comboScore [comboScore.Length-1];
		} else {
			score += comboScore [combo-1];
		}
		Debug.Log ("SCORE VS BESTSCORE: " + score + "---" + lastScore);
		// The saved best score is only overwritten when it is beaten. CURRENTSCORE is always
		// written and is read by PineappleGenerator.
		if (score > lastScore) {
			PlayerPrefs.SetInt ("SCORE", score);
		}
		scoreText.text = ""+score;
		int currentMoney = PlayerPrefs.GetInt ("MONEY", 0);
		if (combo - 1 >= comboMoney.Length) {
			currentMoney += comboMoney [comboMoney.Length-1];
		} else {
			currentMoney += comboMoney [combo-1];
		}
		PlayerPrefs.SetInt ("MONEY", currentMoney);
		PlayerPrefs.SetInt("CURRENTSCORE", score);
	}

	public void OnTriggerEnter2D(Collider2D collision){
		if(collision.gameObject.tag == "WinningCollider"){
			// The joint is cleared before the fruit is destroyed, and the next fruit is spawned
			// only after the pen has been reset.
			fruitCollided.GetComponent<FixedJoint2D>().connectedBody = null;
			Destroy (fruitCollided);
			ResetGame ();
			GameObject fruit = Instantiate (selectWhatToInstantiate());
			int targetSelection = UnityEngine.Random.Range (0, target.Length);
			fruit.transform.position = target [ targetSelection ].transform.position;
		}
	}


	void ResetGame()
	{	
		checkThrownAndAct ();
		ResetPen ();
	}

	private void ResetPen()
	{
		inputDisabled = false;
		shooted = false;
		transform.position = originalPosition;
		transform.rotation = originalRotation;
		if (rb != null) {
			rb.isKinematic = true;
			rb.velocity = new Vector2 (0, 0);
			rb.angularVelocity = 0;
		}
	}

	/// <summary>
	/// nThrown belongs to the instance and restarts with each scene. On the fifth reset, once per
	/// session, the level index is saved and scene 4 is loaded. Each tenth reset shows an
	/// interstitial and sets the counter back to 0.
	/// </summary>
	void checkThrownAndAct(){
		nThrown += 1;
		Debug.Log ("NTHROWN: " + nThrown);
		if (nThrown == 5 && !hasShownDialog) {
			hasShownDialog = true;
			Debug.Log ("TRY TO LAUNCH SCENE");
			// ReviewDialog reads lastLevel to return to this level.
			PlayerPrefs.SetInt ("lastLevel", SceneManager.GetActiveScene ().buildIndex);
			Debug.Log ("VALUE SAVED");
			SceneManager.LoadScene (4);
		} else if (nThrown % 10 == 0) {
			nThrown = 0;
			bannerGO.GetComponent<Banner> ().ShowInterstitialChain ();
		}
	}

}
