/*
 * Declares a MonoBehaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

public class BunnyApearZone : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
		
	}
}
