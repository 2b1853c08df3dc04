using UnityEngine;

public class Persistent : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Keeps this object alive when a new scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
