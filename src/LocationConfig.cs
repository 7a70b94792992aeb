using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so this component has no effect at runtime.
/// </summary>
public class LocationConfig : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
