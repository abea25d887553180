/*
 * Routes each object that hits the remover trigger: objects tagged hurdle are destroyed, other
 * hurdles and ground tiles are recycled, and nothing happens in Tutorial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HurdleRemover : MonoBehaviour {

	void Start (){

	}
	void OnTriggerEnter2D (Collider2D _col) {
		if (SceneManager.GetActiveScene ().name == "Tutorial") {
			return;
		}
		// The tag is checked before the name, so tagged objects are destroyed even if their name
		// contains Hurdle.
		if (_col.gameObject.tag == "hurdle") {
			HurdleController.Instance.RemoveContunuePattern (_col.gameObject);
		} else {
			if (_col.gameObject.name.Contains ("Hurdle")) {
				HurdleController.Instance.OnCollisionWithRemover (_col.gameObject);
			} else if (HurdleController.Instance.Grounds.Contains (_col.gameObject)) {
				HurdleController.Instance.OnCollisionWithRemoverGround (_col.gameObject);
			}
		}

	}
}
