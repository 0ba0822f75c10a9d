/*
 * Fills one collection entry from a LevelData. Normal levels take their thumbnail from the episode
 * folder and count as obtained once completed. Other types use the gacha folder and count as
 * obtained when either the level or its player data is unlocked. An entry that is not obtained
 * shows its lock and cannot be clicked. Its ImageViewerButton, which must sit on the same object,
 * gets the level either way.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One picture in the collection. An obtained picture opens the viewer through its ImageViewerButton.
/// </summary>
public class CollectionButton : MonoBehaviour
{
    public Text numberText;
    public Image thumbnail;
    public GameObject LockIcon;

    public void Setup(LevelData level, int number)
    {
        name = "Collection_" + number;
        numberText.text = number.ToString();

        bool obtained;
        if (level.gameType == LevelData.GameType.normal)
        {
            thumbnail.sprite = Resources.Load<Sprite>("Sprites/Images/Thumbnails/ep" + level.level_image.ToLower());
            obtained = level.playerData.completed;
        }
        else
        {
            thumbnail.sprite = Resources.Load<Sprite>("Sprites/Images/GachaThumbs/" + level.level_image.ToLower());
            obtained = level.unlocked || level.playerData.unlocked;
        }

        LockIcon.SetActive(!obtained);
        GetComponent<Button>().interactable = obtained;
        GetComponent<ImageViewerButton>().Setup(level);
    }
}
