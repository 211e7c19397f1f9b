/*
 * Shows each texture in myList full screen, one after another, for a little over wait_time seconds
 * each. After the last one it starts the platform activity indicator and loads scene index 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Splashscreens : MonoBehaviour
{
public List<Texture2D>myList;
    private float wait_time = 3.0f;
    private float counter;
    private int screencount;
    private bool IsDone;
    // Use this for initialization
	void Start ()
	{
	
	}
    void OnGUI()
    {
        if (IsDone)
        {
            Handheld.StartActivityIndicator();
            Application.LoadLevel(1);
        }
        else if (screencount < myList.Count)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), myList[screencount]);
    }
    void Update()
    {
        // Once every texture has been shown, IsDone makes OnGUI load the next scene.
        if (screencount < myList.Count) { if (counter > wait_time) { screencount++; counter = 0; } else { counter += Time.deltaTime; } } else { IsDone = true; }
    }
}
