/*
 * Builds a pineapple from sprites for eyes, body, mouth and three accessories, using the score
 * stored under CURRENTSCORE. Each part that has a GameObject assigned gets an index from
 * getWeightedRange. For accessories, an index equal to the array length means the slot stays
 * empty.
 */
using UnityEngine;

public class PineappleGenerator : MonoBehaviour {

	public Sprite[] m_eyes;
	public Sprite[] m_mouth;
	public Sprite[] m_body;
	public Sprite[] m_accesory1;
	public Sprite[] m_accesory2;
	public Sprite[] m_accesory3;
	public int[] eyes_weight;
	public int eyes_max_normal;
	public int eyes_max_thug;
	public int[] body_weight;
	public int body_max_normal;
	public int body_max_thug;
	public int[] mouth_weight;
	public int mouth_max_normal;
	public int mouth_max_thug;
	public int[] accs1_weight;
	public int accs1_max_normal;
	public int accs1_max_thug;
	public int[] accs2_weight;
	public int accs2_max_normal;
	public int accs2_max_thug;
	public int[] accs3_weight;
	public int accs3_max_normal;
	public int accs3_max_thug;

	public GameObject eyes;
	public GameObject body;
	public GameObject mouth;
	public GameObject accs1;
	public GameObject accs2;
	public GameObject accs3;

	// Use this for initialization
	void Start() {
		int score = PlayerPrefs.GetInt ("CURRENTSCORE", 0);
		if (eyes != null) {
			int eyes_choice = getWeightedRange (score,  new Configurator(eyes_weight, eyes_max_normal, eyes_max_thug));
			eyes.GetComponent<SpriteRenderer> ().sprite = m_eyes [eyes_choice];
		}
		if (body != null) {
			int body_choice = getWeightedRange (score,  new Configurator(body_weight, body_max_normal, body_max_thug));
			body.GetComponent<SpriteRenderer> ().sprite = m_body [body_choice];
		}
		if (mouth != null) {
			int mouth_choice = getWeightedRange (score,  new Configurator(mouth_weight, mouth_max_normal, mouth_max_thug));
			mouth.GetComponent<SpriteRenderer> ().sprite = m_mouth [mouth_choice];
		}
		if (accs1 != null) {
			int acc1_choice = getWeightedRange (score,  new Configurator(accs1_weight, accs1_max_normal, accs1_max_thug));
			// The ranges for accessories may reach Length, so that extra index sets the sprite to
			// null instead of reading past the array.
			if (acc1_choice == m_accesory1.Length) {
				accs1.GetComponent<SpriteRenderer> ().sprite = null;
			} else {
				accs1.GetComponent<SpriteRenderer> ().sprite = m_accesory1 [acc1_choice];
			}
		}
		if (accs2 != null) {
			int acc2_choice = getWeightedRange (score,  new Configurator(accs2_weight, accs2_max_normal, accs2_max_thug));
			if (acc2_choice == m_accesory2.Length) {
				accs2.GetComponent<SpriteRenderer> ().sprite = null;
			} else {
				accs2.GetComponent<SpriteRenderer> ().sprite = m_accesory2 [acc2_choice];
			}
		}
		if (accs3 != null) {
			int acc3_choice = getWeightedRange (score,  new Configurator(accs3_weight, accs3_max_normal, accs3_max_thug));
			if (acc3_choice == m_accesory3.Length) {
				accs3.GetComponent<SpriteRenderer> ().sprite = null;
			} else {
				accs3.GetComponent<SpriteRenderer> ().sprite = m_accesory3 [acc3_choice];
			}
		}
	}

	/// <summary>
	/// Draws a normal index in [0, max normal) and a thug index in [0, max thug). The thug index is
	/// kept only when the score reaches weights[thug]. Example: with weights {0,0,40,90} and score
	/// 50, a thug draw of 2 is kept (50 ≥ 40), but a draw of 3 falls back to the normal draw (50
	/// &lt; 90). The weights array needs at least max thug entries.
	/// </summary>
	int getWeightedRange(int score, Configurator conf){
		int choice = 0;
		int normal_range = UnityEngine.Random.Range (0, conf.m_maxRangeNormal);
		int thug_range = UnityEngine.Random.Range (0, conf.m_maxRangeThug);
		if (score < conf.m_weights [thug_range]) {
			choice = normal_range;
		} else {
			choice = thug_range;
		}
		return choice;
	}

	/// <summary>
	/// Holds one part's weights and its two range limits for getWeightedRange.
	/// </summary>
	private class Configurator{
		public int[] m_weights;
		public int m_maxRangeNormal;
		public int m_maxRangeThug;

		public Configurator(int[] weights, int maxRangeNormal, int maxRangeThug){
			m_weights = weights;
			m_maxRangeNormal = maxRangeNormal;
			m_maxRangeThug = maxRangeThug;
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
