/*
 * Empty MonoBehaviour whose Start, Update and OnGUI hooks have no body.
 */
using UnityEngine;

public class GUIGame : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
	
	void OnGUI() {
	}
}
