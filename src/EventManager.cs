using UnityEngine;

/// <summary>
/// This class has no fields, and its Update does nothing.
/// </summary>
public class EventManager : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}
}
