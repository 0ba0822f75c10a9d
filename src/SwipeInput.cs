/*
 * Turns the first touch into one-frame swipe flags held in static fields. A touch that begins
 * records its start position and time; when it ends within half a second and has moved far enough,
 * the larger axis and its sign set a single direction flag. The flags are cleared at the start of
 * each frame that gets past the state check, and arrow keys can also set them.
 */
using UnityEngine;

public class SwipeInput : MonoBehaviour
{
    public static bool swipedRight = false;
    public static bool swipedLeft;
    public static bool swipedUp;
    public static bool swipedDown;
    public GameController gameController;

    public const float MAX_SWIPE_TIME = 0.5f;
    /// <summary>
    /// Measured in screen widths, since both coordinates are divided by Screen.width; on a
    /// 1080-pixel-wide screen 0.17 is about 184 pixels.
    /// </summary>
    public const float MIN_SWIPE_DISTANCE = 0.17f;

    public bool debugWithArrowKeys = true;

    Vector2 startPos;
    float startTime;
    // Use this for initialization
    void Awake()
    {

        gameController = FindObjectOfType<GameController>();
    }
    public void Update()
    {

        if (GameState.State != State.MainMenuCollection && GameState.State != State.GameOver)
        {
            // Outside the collection and game over, while the collection panel exists but is
            // hidden, this returns before the flags are cleared, so they keep their last values.
            if (GameController.Instance.collectionShowPanel != null && !GameController.Instance.collectionShowPanel.gameObject.activeSelf)
            {
                return;
            }
        }

        // Cleared here so a flag is true only in the frame where the swipe ends or the key goes
        // down.
        swipedRight = false;
        swipedLeft = false;
        swipedUp = false;
        swipedDown = false;

        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                // Dividing both axes by the width keeps horizontal and vertical distances on one
                // scale for the length test and the axis comparison.
                startPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);
                startTime = Time.time;
            }
            if (t.phase == TouchPhase.Ended)
            {
                // The flags were already cleared, so a long press gives no swipe at all.
                if (Time.time - startTime > MAX_SWIPE_TIME) // press too long
                    return;

                Vector2 endPos = new Vector2(t.position.x / Screen.width, t.position.y / Screen.width);

                Vector2 swipe = new Vector2(endPos.x - startPos.x, endPos.y - startPos.y);

                if (swipe.magnitude < MIN_SWIPE_DISTANCE) // Too short swipe
                    return;

                // Equal absolute values count as vertical; for example, a swipe of (0.1, -0.2) is
                // vertical and downward.
                if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                { // Horizontal swipe
                    if (swipe.x > 0)
                    {
                        swipedRight = true;
                        Debug.Log("Swipe Right");
                    }
                    else
                    {
                        swipedLeft = true;
                        Debug.Log("Swipe left");
                    }
                }
                else
                { // Vertical swipe
                    if (swipe.y > 0)
                    {
                        swipedUp = true;
                        Debug.Log("Swipe up");
                    }
                    else
                    {
                        swipedDown = true;
                        Debug.Log("Swipe down");
                        // A downward swipe also closes the collection panel through its
                        // CollectionMenuPanel component.
                        GameController.Instance.collectionShowPanel.GetComponent<CollectionMenuPanel>().HandleClickClose();
                    }
                }
            }

        }

        if (debugWithArrowKeys)
        {
            // Key presses are ORed into the touch results, so either source can set a flag.
            swipedDown = swipedDown || Input.GetKeyDown(KeyCode.DownArrow);
            swipedUp = swipedUp || Input.GetKeyDown(KeyCode.UpArrow);
            swipedRight = swipedRight || Input.GetKeyDown(KeyCode.RightArrow);
            swipedLeft = swipedLeft || Input.GetKeyDown(KeyCode.LeftArrow);
        }
    }
}
