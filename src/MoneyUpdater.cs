using UnityEngine;
using UnityEngine.UI;

public class MoneyUpdater : MonoBehaviour {
	public Text MoneyText;
	/// <summary>
	/// Must match the "MONEY" key that PenShooter writes.
	/// </summary>
	public string MONEY_TEXT = "MONEY";
	public string preMoneyText;
	// Use this for initialization
	void Start () {
		updateScore ();
	}

	// Update is called once per frame
	void Update () {
		// Re-reads PlayerPrefs every frame so money saved elsewhere shows at once.
		updateScore ();
	}

	int getMoneyFromPlayerPrefs(){
		return PlayerPrefs.GetInt(MONEY_TEXT,0);
	}

	void updateScore(){
		MoneyText.text = preMoneyText + " " + getMoneyFromPlayerPrefs();
	}
}
