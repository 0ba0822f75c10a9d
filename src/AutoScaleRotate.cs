using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class AutoScaleRotate : MonoBehaviour, ILayoutSelfController
{
    // grab the canvas reference
    RectTransform canvasTransform;

    void Awake()
    {
        // get the canvas
        canvasTransform = gameObject.transform.GetComponentInParent<Canvas>().gameObject.transform as RectTransform;
    }

    #region ILayoutSelfController implementation

    // device scale and orientation bounds independent
    public void SetLayoutHorizontal()
    {
        // do some math - swap width and height on a 90 degree rotation
        RectTransform myRT = transform as RectTransform;

        // swap the size
        myRT.sizeDelta = new Vector2(canvasTransform.sizeDelta.y, canvasTransform.sizeDelta.x);
    }

    // device scale and orientation bounds independent
    public void SetLayoutVertical()
    {
        // do some math - swap width and height on a 90 degree rotation
        RectTransform myRT = transform as RectTransform;

        // swap the size
        myRT.sizeDelta = new Vector2(canvasTransform.sizeDelta.y, canvasTransform.sizeDelta.x);
    }

    #endregion
}
