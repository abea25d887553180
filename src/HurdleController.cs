/*
 * Scrolls a row of hurdles and ground tiles to the left and recycles each one to the end of the
 * row once HurdleRemover reports it has left the screen. Awake lays out the starting hurdles and
 * schedules the speed ramp. Each recycled hurdle gets a random height, a board pattern and, at
 * higher scores, a vertical tween. Every few recycles a cluster of extra hurdles is instantiated,
 * and those extras are destroyed rather than recycled. The Y values drawn from mLastHurdleY keep
 * each hurdle within one unit of the previous one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class HurdleController : MonoBehaviour {

	public static HurdleController Instance;
	public GameObject Hurdle;

	public List<GameObject> Hurdles = new List<GameObject> ();
	public List<GameObject> Grounds = new List<GameObject> ();
	public List<Sprite> boards = new List<Sprite> ();

	public bool mCanMove;
	private int mLastHurdleY = 0;
	private int mNextHurdleY = 0;
	private float mSpeed = 0.03f;

	/// <summary>
	/// Each row holds indices into boards from 1 to 4, so boards needs at least five sprites.
	/// </summary>
	private int[][] patterns ;

	private Transform UpDown;
	private float tweenSpeed = 4;
	private float upDownTweenSpeed = 1.5f;
	private int nextContinuePat;
	private int curContinuePat;

	private void Awake () {

		Instance = this;

		patterns = new int[][]{
			new int[] {1,2,3,4,1,2},
			new int[] {2,3,4,1,2,3},
			new int[] {3,4,1,2,3,4},
			new int[] {4,1,2,3,4,1},
		};

		// The integer Range excludes its upper bound, so the first cluster comes after 1 to 4
		// recycles.
		nextContinuePat = Random.Range (1, 5);

		// The Tutorial scene skips the layout and the speed ramp, so mSpeed stays at 0.03.
		if (SceneManager.GetActiveScene ().name == "Tutorial") {
			return;
		}
		// Starts at 1, so the first hurdle keeps its scene position and every later one steps at
		// most one unit from its neighbour, clamped to -2..2.
		for (int i = 1; i < Hurdles.Count; i++) {

			mNextHurdleY = Random.Range (mLastHurdleY - 1,mLastHurdleY + 2);

			if (mNextHurdleY < -2) {
				mNextHurdleY = -2;
			}
			if (mNextHurdleY > 2) {
				mNextHurdleY = 2;
			}

			Hurdles [i].transform.position = new Vector2 (Hurdles [i].transform.position.x,mNextHurdleY);

			mLastHurdleY = mNextHurdleY;

			int _anyPat = Random.Range (0, 4);

			for (int j = 0; j < patterns [_anyPat].Length; j++) {
				Hurdles [i].transform.GetChild (0).GetChild (0).GetChild (j).GetComponent<SpriteRenderer> ().sprite = boards [patterns [_anyPat] [j]];
				Hurdles [i].transform.GetChild (1).GetChild (0).GetChild (j).GetComponent<SpriteRenderer> ().sprite = boards [patterns [_anyPat] [j]];
			}
		}


		InvokeRepeating ("IncreaseSpeed", 1f, 5f);
	
	}

	/// <summary>
	/// Starting 1 s in and repeating every 5 s, 0.001 per call takes about 70 calls to go from 0.03
	/// to the 0.1 cap, after which the repeat is cancelled.
	/// </summary>
	void IncreaseSpeed () {
		mSpeed += 0.001f;
		if (mSpeed > 0.1f) {
			mSpeed = 0.1f;
			CancelInvoke ("IncreaseSpeed");
		}
	}

	void Update () {
		if (mCanMove) {
			// mSpeed is units per frame at 60 fps, so 0.03 moves about 1.8 units per second
			// whatever the frame rate.
			transform.position = new Vector2 (transform.position.x - mSpeed * Time.deltaTime * 60,transform.position.y);
		}
	}

	public void OnCollisionWithRemover (GameObject go) {
		
		curContinuePat++;

		// Gap and sliding tweens loop forever through their callbacks, so they must be killed
		// before the hurdle is reused.
		go.transform.DOKill ();
		go.transform.GetChild (0).DOKill ();
		go.transform.GetChild (1).DOKill ();
		Hurdles.Remove (go);
		// Removing first and re-adding at the end makes the list a queue, and lastHurdle is the
		// rightmost hurdle.
		GameObject lastHurdle = Hurdles [Hurdles.Count - 1];

		mNextHurdleY = Random.Range (mLastHurdleY - 1,mLastHurdleY + 2);

		if (mNextHurdleY < -2) {
			mNextHurdleY = -1;
		}
		if (mNextHurdleY > 2) {
			mNextHurdleY = 1;
		}
		// Undoes any gap tween by restoring the halves to ±3.5.
		go.transform.GetChild (0).localPosition = new Vector2 (0,3.5f);
		go.transform.GetChild (1).localPosition = new Vector2 (0,-3.5f);

		go.transform.position = new Vector2 (lastHurdle.transform.position.x + 3.84f,mNextHurdleY);

		mLastHurdleY = mNextHurdleY;

		go.transform.GetChild (2).gameObject.SetActive (true);
		Hurdles.Add (go);

		int _anyPat = Random.Range (0, 4);

		for (int j = 0; j < patterns [_anyPat].Length; j++) {
			go.transform.GetChild (0).GetChild (0).GetChild (j).GetComponent<SpriteRenderer> ().sprite = boards [patterns [_anyPat] [j]];
			go.transform.GetChild (1).GetChild (0).GetChild (j).GetComponent<SpriteRenderer> ().sprite = boards [patterns [_anyPat] [j]];
		}

		int rand = Random.Range (0, 8);

		// Ranges 0-3 and 4-7 each have a one-in-two chance, and each is gated by its own score
		// threshold.
		if (rand < 4 && PlayerController.Instance.GetCurrentScore () > 5) {

			// From 3.5 this gives 3.8, so the top half swings between 3.8 and 3.3 while the bottom
			// mirrors it at -3.8 and -3.3.
			float ypos = go.transform.GetChild (0).localPosition.y + 0.3f;
			float offset = 0.5f;
			go.transform.GetChild (0).DOLocalMoveY (ypos - offset, upDownTweenSpeed).SetEase (Ease.Linear).OnComplete (() => {
				OnCompleteBothUpDown(go,ypos ,ypos - offset);
			});
			go.transform.GetChild (1).DOLocalMoveY (-ypos + (offset), upDownTweenSpeed).SetEase (Ease.Linear);


		} else if (rand >= 4 && rand < 8 && PlayerController.Instance.GetCurrentScore () > 20) {

			// Only hurdles at Y 1 or -1 slide, and they slide between those two heights.
			if (mNextHurdleY == 1) {

				go.transform.DOMoveY (-1, tweenSpeed).SetEase (Ease.Linear).OnComplete(()=>{
					OnTweenComplete(go);
				
				});
				
			}
			else if (mNextHurdleY == -1) {
				
				go.transform.DOMoveY (1, tweenSpeed).SetEase (Ease.Linear).OnComplete(()=>{
					OnTweenComplete(go);
				});
			}
		}
				
		Debug.Log ("curContinuePat  :  " + curContinuePat + " nextContinuePat   :  " + nextContinuePat);

		// After a cluster the next one comes after 7 to 11 recycles.
		if (curContinuePat == nextContinuePat) {
			curContinuePat = 0;
			nextContinuePat = Random.Range (7, 12);
			AddContinuesHurdles ();
		}
	}

	/// <summary>
	/// Swaps y1 and y2 on each call, so the halves keep oscillating until DOKill stops them.
	/// </summary>
	void OnCompleteBothUpDown (GameObject go , float y1 , float y2) 
	{
		go.transform.GetChild (0).DOLocalMoveY (y1, upDownTweenSpeed).SetEase (Ease.Linear).OnComplete (() => {
			OnCompleteBothUpDown(go,y2,y1);
		});
		go.transform.GetChild (1).DOLocalMoveY (-y1, upDownTweenSpeed).SetEase (Ease.Linear);
	}

	void OnTweenComplete (GameObject go) 
	{
		// Flips the sign of Y, for example -1 becomes 1, and calls itself again.
		go.transform.DOMoveY (go.transform.position.y * -1, tweenSpeed).SetEase (Ease.Linear).OnComplete(()=>{
			OnTweenComplete(go);
			});
	}

	public void OnCollisionWithRemoverGround (GameObject go) {

		Grounds.Remove (go);
		GameObject lastGround = Grounds [Grounds.Count - 1];
		// Ground tiles are assumed to be 10.24 units wide.
		go.transform.position = new Vector2 (lastGround.transform.position.x + 10.24f,go.transform.position.y);
		Grounds.Add (go);
	}

	/// <summary>
	/// Cluster hurdles are destroyed instead of recycled, so the list shrinks back.
	/// </summary>
	public void RemoveContunuePattern (GameObject obj) {
		Hurdles.Remove (obj);
		Destroy (obj);
	}

	private void AddContinuesHurdles () {
		int _continueCount = 2;
		if (PlayerController.Instance.GetCurrentScore () < 10) {
			_continueCount = 2;
		} else if (PlayerController.Instance.GetCurrentScore () >= 10 && PlayerController.Instance.GetCurrentScore () < 20) {
			_continueCount = 3;
		}
		else if (PlayerController.Instance.GetCurrentScore () >= 20 && PlayerController.Instance.GetCurrentScore () < 30) {
			_continueCount = 4;
		}
		else if (PlayerController.Instance.GetCurrentScore () >= 30 && PlayerController.Instance.GetCurrentScore () < 40) {
			_continueCount = 5;
		}
		else if (PlayerController.Instance.GetCurrentScore () >= 40 && PlayerController.Instance.GetCurrentScore () < 50) {
			_continueCount = 6;
		}
		else {
			_continueCount = 7;
		}
		// The list is read again on each pass, so each hurdle is placed after the one just added:
		// 3.84 after the row for the first, then 1.28 apart.
		for (int i = 0; i < _continueCount; i++) {
			
			GameObject latestHurdle = Hurdles [Hurdles.Count - 1];
			// The upper bound is exclusive, so cluster heights only stay level or step down.
			mNextHurdleY = Random.Range (mLastHurdleY - 1,mLastHurdleY + 1);
			if (mNextHurdleY < -2) {
				mNextHurdleY = -1;
			}
			if (mNextHurdleY > 2) {
				mNextHurdleY =1;
			}
			mLastHurdleY = mNextHurdleY;
			GameObject _hurdle = Instantiate (Hurdle, new Vector2 (15,0), Quaternion.identity);
			_hurdle.transform.SetParent (transform);
			if (i == 0) {
				_hurdle.transform.position = new Vector2 (latestHurdle.transform.position.x + 3.84f,mNextHurdleY);
			} else {
				_hurdle.transform.position = new Vector2 (latestHurdle.transform.position.x + 1.28f,mNextHurdleY);
			}

			Hurdles.Add (_hurdle);

			int _anyPat = Random.Range (0, 4);
				
			for (int j = 0; j < patterns [_anyPat].Length; j++) {
				_hurdle.transform.GetChild (0).GetChild (0).GetChild (j).GetComponent<SpriteRenderer> ().sprite = boards [patterns [_anyPat] [j]];
				_hurdle.transform.GetChild (1).GetChild (0).GetChild (j).GetComponent<SpriteRenderer> ().sprite = boards [patterns [_anyPat] [j]];
			}
		}
	}
}
