using UnityEngine;

/// <summary>
/// Empty behaviour; Start and Update do nothing as written.
/// </summary>
public class ArrowsSpawner : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
