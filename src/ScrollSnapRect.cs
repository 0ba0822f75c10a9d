using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays the pages of a horizontal carousel side by side, one page width apart.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
    public int startingPage;
    public int pageCount;

    public void SetUp()
    {
        RectTransform container = GetComponent<ScrollRect>().content;
        float pageWidth = (transform as RectTransform).sizeDelta.x;

        pageCount = container.childCount;
        for (int i = 0; i < pageCount; i++)
        {
            container.GetChild(i).localPosition = new Vector3(i * pageWidth, 0f, 0f);
        }
        container.localPosition = new Vector3(-startingPage * pageWidth, 0f, 0f);
    }
}
