using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no state, and CatchingAnimal does nothing when called.
/// </summary>
public class Catching : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void CatchingAnimal()
	{
		
	}
}
