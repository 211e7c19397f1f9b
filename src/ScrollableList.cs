/*
 * Scrolls listContainer vertically between local y 0 and scrollEndPos, either drifting upward on
 * its own with wrap-around or following vertical mouse or touch drags. Update records the press
 * point, turns each frame's drag movement into a delta, and passes it to ScrollList, which clamps
 * the move to the allowed range.
 */
using UnityEngine;

public class ScrollableList : MonoBehaviour
{

    public Transform listContainer;
    Vector2 touchPos, updatedTouchPos;
    public float scrollSpeed, scrollEndPos = 2.3f;
    private bool isScrolling;
    public bool isAutoScroll, canScroll = true;
    void Start()
    {
        touchPos = updatedTouchPos = Vector2.zero;
    }

    void Update()
    {
        if (isAutoScroll)
        {
            // Auto-scroll rises one unit per second and jumps back to 0 once it reaches
            // scrollEndPos; it runs even when manual scrolling is blocked.
            listContainer.localPosition = new Vector3(listContainer.localPosition.x, listContainer.localPosition.y + Time.deltaTime, listContainer.localPosition.z);
            if (listContainer.localPosition.y >= scrollEndPos)
            {
                listContainer.localPosition = new Vector3(listContainer.localPosition.x, 0, listContainer.localPosition.z);
            }
        }
        if (!canScroll || GameManager.GetInstance().IsPopupShown()) return;

        var diff = 0f;
        if (Input.GetMouseButtonUp(0))
        {
            diff = touchPos.y - (Screen.height - Input.mousePosition.y);
            touchPos = Vector2.zero;
            scrollSpeed = diff * Time.deltaTime;
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // Y is flipped so it grows downward from the top of the screen; a touchPos of zero
            // means no press is in progress.
            touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        }
        else if (touchPos != Vector2.zero)
        {
            updatedTouchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            diff = touchPos.y - updatedTouchPos.y;
            // Integer division: the dead zone is 10 pixels on a 1024-wide screen and 7 on an
            // 800-wide one (8000/1024).
            if (Mathf.Abs(diff) < Screen.width * 10 / 1024)
            {
                diff = 0;
            }
            touchPos = updatedTouchPos;
        }
        ScrollList(diff);
    }

    void ScrollList(float diff)
    {
        var moveVal = Time.deltaTime * diff;
        // Keeps y within 0 to scrollEndPos: at y 2.0, a move of 0.5 shrinks to 0.3 and ends
        // exactly at 2.3.
        if (moveVal < 0)
        {
            if (listContainer.localPosition.y + moveVal <= 0 )

            {
                moveVal = -listContainer.localPosition.y;
            }
        }
        else if (moveVal > 0)
        {
            if (listContainer.localPosition.y+moveVal > scrollEndPos)
            {
                moveVal = scrollEndPos - listContainer.localPosition.y;
            }
        }

        listContainer.localPosition = new Vector3(listContainer.localPosition.x, listContainer.localPosition.y + moveVal, listContainer.localPosition.z);
    }
}
