/*
 * Sizes the main orthographic camera so the background sprite spans the screen width, and in
 * GameScene places the ground just above the bottom edge.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class OrthoCamSize : MonoBehaviour {
	public GameObject bg;
	public GameObject soundHandler;
	public GameObject pauseHandler;
	public Transform ground;

    void Awake()
    {
		Vector2 _bgSize =  bg.GetComponent<SpriteRenderer>().bounds.size;
		// Orthographic size is half the visible height. For example, a 10-unit background at
		// 1080x1920 gives 10 × 1920 / 1080 × 0.5 ≈ 8.89.
		Camera.main.orthographicSize = _bgSize.x * Screen.height / Screen.width * 0.5f ;
		if (SceneManager.GetActiveScene ().name == "GameScene")
        {
			ground.position = new Vector2 (ground.position.x, -Camera.main.orthographicSize +0.53f);
		}
 	}
}
