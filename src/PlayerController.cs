using UnityEngine;

public class PlayerController : MonoBehaviour {

	public static PlayerController Instance;
	private int mScore;

	void Awake () {
		Instance = this;
	}

	public int GetCurrentScore () {
		return mScore;
	}

	// A gate's score zone counts once: it is switched off here and back on when the gate is reused.
	void OnTriggerEnter2D (Collider2D _col) {
		if (_col.gameObject.name == "Score") {
			mScore++;
			_col.gameObject.SetActive (false);
		}
	}
}
