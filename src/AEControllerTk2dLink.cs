using UnityEngine;

/// <summary>
/// Carries no behaviour. Both callbacks are empty.
/// </summary>
public class AEControllerTk2dLink : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
