/*
 * Slides a plane sideways across the camera for a boss intro. SetActiveRecursively parks the two
 * planes just outside the left and right screen edges and sets isActive. Update then moves the
 * left plane rightward each frame until it reaches its target, and at that point isActive clears.
 */
using UnityEngine;

public class BossFightIntro : MonoBehaviour 
{
    public Transform leftPlane;
    public Transform rightPlane;

    public bool isActive;
    public bool isTranslationDone;

    public float targetPosX;
    public float duration;

	// Use this for initialization
	void Start () 
    {
        isActive = false;
        isTranslationDone = false;

        targetPosX = 0.0f;
        duration = 2.0f;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (isActive)
        {
            Translate(leftPlane, true);
        }
	}

    void SetActiveRecursively()
    {
        // Viewport x values of -0.1 and 1.1 lie a tenth of a screen past each edge; the half-scale
        // offset then puts each plane wholly off screen.
        Vector3 worldPos = Camera.main.ViewportToWorldPoint(new Vector3(-0.1f, 0, 0));
        leftPlane.position = new Vector3(worldPos.x - leftPlane.localScale.x / 2.0f, worldPos.y, 0);

        worldPos = Camera.main.ViewportToWorldPoint(new Vector3(1.1f, 0, 0));
        rightPlane.position = new Vector3(worldPos.x + rightPlane.localScale.x / 2.0f, worldPos.y, 0);

        isActive = true;
    }

    void Translate(Transform obj, bool toRight)
    {
        SetTargetPos(obj, toRight);

        // Lerping toward the target by deltaTime only approaches it, so the slide ends within a
        // hundredth of a unit.
        obj.position = new Vector3(Mathf.Lerp(obj.position.x, targetPosX, Time.deltaTime), obj.position.y, obj.position.z);

        if (Mathf.Abs(obj.position.x - targetPosX) < 0.01f)
        {
            isActive = false;
            targetPosX = 0.0f;
        }
    }

    void SetTargetPos(Transform obj, bool toRight)
    {
        // A zero target means none is set, so the target is fixed once per slide at two scale
        // widths from where the plane began; Translate resets it to zero when the slide ends, and
        // the next slide gets a new target.
        if (targetPosX == 0)
        {
            if (toRight)
            {
                targetPosX = obj.position.x + obj.localScale.x * 2;
            }
            else
            {
                targetPosX = obj.position.x - obj.localScale.x * 2;
            }
        }
    }
}
