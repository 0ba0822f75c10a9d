using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pinch zooms and one-finger drags pan collectionCamera. Each frame this object's position is
/// eased back inside canvasBox.
/// </summary>
public class PinchZoom : MonoBehaviour
{
    public float perspectiveZoomSpeed = 0.5f;
    public float orthoZoomSpeed = 0.5f;
    public float orthoZoomSpeedMod;
    public float orthoZoomSpeedMod2;
    public float orthoZoomSpeedMod3;
    public float orthoZoomSpeedMod4;
    public float orthoZoomSpeedMod5;
    public float minZoom = 0.1f;
    public float maxZoom = 5f;
    [Header("Pan")]
    public float panSpeed = 0.5f;

    public Camera collectionCamera;
    public GameObject collectionImage;
    [Header("Zoom")]
    public bool enabledPinch;
    public float minX;
    public float maxX;
    public float minZ;
    public float maxZ;
    public Vector2 panLimit;
    public Vector2 touchDeltaPostion;
    public Vector3 pos;
    public Vector2 posBoarders;
    public Image spriteImage;
    [Header("Testing")]
    public float camVertExtent;
    public float camHorzExtent;
    public float leftBound;
    public float rightBound;
    public float bottomBound;
    public float topBound;
    public GameObject collectionCanvas;
    public BoxCollider2D canvasBox;
    public float xVelocity = 0.0F;
    public float yVelocity = 0.0F;
    public float smoothTime = 0.3F;


    void Update()
    {
		if (enabledPinch)
        {
            CheckBounds();
            // camVertExtent was just copied from orthographicSize by CheckBounds. Panning is
            // therefore skipped only when the size sits exactly at maxZoom.
            if (Input.touchCount == 1 && camVertExtent != maxZoom)
            {
                PanUpdate();
            }

            // If there are two touches on the device...
            if (Input.touchCount == 2)
            {
                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;


                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                // If the camera is orthographic...
                if (collectionCamera.orthographic)
                {
                    orthoZoomSpeedMod = orthoZoomSpeed * (2 - orthoZoomSpeed);
                    orthoZoomSpeedMod2 = camVertExtent * (2 - orthoZoomSpeed);
                    orthoZoomSpeedMod3 = orthoZoomSpeed * (2 - camVertExtent);
                    orthoZoomSpeedMod4 = orthoZoomSpeed * (camVertExtent - 2) ;
                    orthoZoomSpeedMod5 = orthoZoomSpeed * camVertExtent / 2;



                    // Only Mod5 drives the zoom, so the step stays in proportion to the size at
                    // any size. For example, orthoZoomSpeed 0.5 and camVertExtent 4 give
                    // 0.5 * 4 / 2 = 1, so a 10-pixel pinch adds 10 to the size.
                    collectionCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeedMod5;

                    // Keep the orthographic size between minZoom and maxZoom.
                    collectionCamera.orthographicSize = Mathf.Max(collectionCamera.orthographicSize, minZoom);
                    collectionCamera.orthographicSize = Mathf.Min(collectionCamera.orthographicSize, maxZoom);

                }

                else
                {
                    // Change the camera's field of view based on the change in distance between the touches.
                    collectionCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                    // Clamp the field of view to make sure it's between 0 and 180.
                    collectionCamera.fieldOfView = Mathf.Clamp(collectionCamera.fieldOfView, 0.1f, 179.9f);
                }
            }


        }
    }


    void CheckBounds()
    {
        //POSTION
        pos = transform.position;

        camVertExtent = collectionCamera.orthographicSize;
        camHorzExtent = collectionCamera.aspect * camVertExtent;

        // Each bound is pulled in by the camera's half-extent so the view's edge, not its centre,
        // stays inside the box. For example, a box from -10 to 10 with size 3 and aspect 2 gives a
        // half-width of 6, so x is held within -4 to 4.
        leftBound = (canvasBox.bounds.min.x + camHorzExtent);
        rightBound = (canvasBox.bounds.max.x - camHorzExtent);
        bottomBound = (canvasBox.bounds.min.y + camVertExtent);
        topBound = (canvasBox.bounds.max.y - camVertExtent);

        float clampedX = Mathf.Clamp(transform.position.x, leftBound, rightBound);
        float clampedY = Mathf.Clamp(transform.position.y, bottomBound, topBound);

        // SmoothDamp eases toward the clamped value over smoothTime instead of snapping to it.
        pos.x = Mathf.SmoothDamp(transform.position.x, clampedX, ref xVelocity, smoothTime);
        pos.y = Mathf.SmoothDamp(transform.position.y, clampedY, ref yVelocity, smoothTime);

        //MOVE
        transform.position = pos;
    }

    void PanUpdate()
    {

        //SET POSITION
        pos = transform.position;

        camVertExtent = collectionCamera.orthographicSize;
        camHorzExtent = collectionCamera.aspect * camVertExtent;



        // deltaPosition is in screen pixels, so with panSpeed 0.5 a 20-pixel drag moves the camera
        // 10 units.
        touchDeltaPostion = Input.GetTouch(0).deltaPosition;

        // The camera moves opposite to the finger so the content appears to follow the drag.
        collectionCamera.transform.Translate(-touchDeltaPostion.x * panSpeed, -touchDeltaPostion.y * panSpeed, 0);

        leftBound = (canvasBox.bounds.min.x + camHorzExtent);
        rightBound = (canvasBox.bounds.max.x - camHorzExtent);
        bottomBound = (canvasBox.bounds.min.y + camVertExtent);
        topBound = (canvasBox.bounds.max.y - camVertExtent);


        float clampedX = Mathf.Clamp(transform.position.x, leftBound, rightBound);
        float clampedY = Mathf.Clamp(transform.position.y, bottomBound, topBound);

        pos.x = Mathf.SmoothDamp(transform.position.x, clampedX, ref xVelocity, smoothTime);
        pos.y = Mathf.SmoothDamp(transform.position.y, clampedY, ref yVelocity, smoothTime);

        //MOVE
        transform.position = pos;
    }
}
