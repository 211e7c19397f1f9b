using UnityEngine;

/// <summary>
/// Holds level block objects assigned in the inspector.
/// </summary>
public class LevelBlockLoader : MonoBehaviour {
	
	public GameObject[] levelBlocks;
	
	// Use this for initialization
	void Start () {
	}
}
