using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of the gacha carousel.
/// </summary>
public class GachaPreviewButton : MonoBehaviour
{
    public Image previewImage;

    public void Setup(LevelData level)
    {
        name = level.level_image + "_preview";
        previewImage.sprite = Resources.Load<Sprite>("Sprites/Images/GachaImages/" + level.level_image.ToLower());
    }
}
