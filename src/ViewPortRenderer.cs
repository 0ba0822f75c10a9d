/*
 * Each frame, activates this object's children while the button's box is inside the camera frustum
 * and deactivates them otherwise.
 */
using UnityEngine;

public class ViewPortRenderer : MonoBehaviour
{
    public Camera cameraToTest;
    public RectTransform buttonRect;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        var planes = GeometryUtility.CalculateFrustumPlanes(cameraToTest);
        // Pixels per world unit for an orthographic camera: a 1080-pixel-high screen with
        // orthographicSize 5 gives 108, so a 216-pixel-wide rect becomes a box 2 units wide.
        var pixelsToWorldUnits = Screen.height / (cameraToTest.orthographicSize * 2);
        var bounds = new Bounds(new Vector3(buttonRect.position.x, buttonRect.position.y, buttonRect.position.z), new Vector3(buttonRect.sizeDelta.x / pixelsToWorldUnits, buttonRect.sizeDelta.y / pixelsToWorldUnits, 1f));
        if (GeometryUtility.TestPlanesAABB(planes, bounds))
        {
            EnableObj();
        }
        else
        {
            DisableObj();
        }
    }

    void EnableObj()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    void DisableObj()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }
}
