using Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One picture in the gacha list: its name and its rarity in stars.
/// </summary>
public class GachaListButton : MonoBehaviour
{
    public Text nameText;
    public GameObject[] stars;

    public void Setup(LevelData level)
    {
        name = level.level_name + "_list";
        nameText.text = (string)(LocalizableString)level.level_name;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < level.weighted);
        }
    }
}
