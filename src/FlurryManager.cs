/*
 * Unity component whose Start and Update callbacks run no statements.
 */
using UnityEngine;

public class FlurryManager : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
		
	}
}
