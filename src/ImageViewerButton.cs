/*
 * Stores the image and caption for one collection entry and, when clicked, shows them in the
 * collection panel and stops the fireworks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attaches to endless image viewer in the world panel that shows player images
/// </summary>
public class ImageViewerButton : MonoBehaviour
{
    public GameController gameController;
    public Sprite imageSprite;
    public string level_desc;

    private void Awake()
    {
        gameController = FindObjectOfType<GameController>();
    }
    
    public void Setup(LevelData level)
    {
		// Normal levels load an st-prefixed image from PuzzleImages and use level_desc as the
		// caption; all other types load from GachaImages and use level_name.
		if (level.gameType == LevelData.GameType.normal) 
		{
			imageSprite = Resources.Load<Sprite>("Sprites/Images/PuzzleImages/st" + level.level_image.ToLower());
	        level_desc = level.level_desc;
		}
        
        else 
		{
			imageSprite = Resources.Load<Sprite> ("Sprites/Images/GachaImages/" + level.level_image.ToLower ());
	        level_desc = level.level_name;
		}
    }
	
	public void HandleOpenClick()
	{
		gameController.collectionShowPanel.GetComponent<CollectionMenuPanel>().Setup(imageSprite, (string)(Localization.LocalizableString)level_desc);
		gameController.collectionShowPanel.gameObject.SetActive(true);
		gameController.stopFireworks();
	}
}
