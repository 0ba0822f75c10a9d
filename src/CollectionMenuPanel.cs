/*
 * Shows a sprite with its description in the viewer. Closing only deactivates the panel, so a
 * later Setup reuses it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture viewer of the collection.
/// </summary>
public class CollectionMenuPanel : MonoBehaviour
{
    public Image collectionImage;
    public Text descriptionText;

    public void Setup(Sprite sprite, string description)
    {
        collectionImage.sprite = sprite;
        descriptionText.text = description;
    }

    public void HandleClickClose()
    {
        gameObject.SetActive(false);
    }
}
