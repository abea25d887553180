/*
 * Empty component whose constructor and Awake do nothing.
 */
using UnityEngine;

using UnityEngine.UI;

public class MoviePlayer : MonoBehaviour {

	public MoviePlayer(){
		
	}
	void Awake(){
	}
}
