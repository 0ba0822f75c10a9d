/*
 * Turns one WorldData entry into a button in the episode list. Setup stores the data, names the
 * object, fills the label and parents the button under the panel of the GameController that Awake
 * finds. The button takes clicks only when the episode is unlocked; otherwise the lock button
 * shows. A click hands the episode's levels and id to that controller.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One episode in the episode list. A locked episode shows its lock, which leads to the sales panel.
/// </summary>
public class WorldButton : MonoBehaviour
{
    public WorldData data;
    public Text worldText;
    public GameObject lockPanelPurchaseButton;
    public GameController gameController;

    void Awake()
    {
        gameController = FindObjectOfType<GameController>();
    }

    public void Setup(WorldData world)
    {
        data = world;
        name = world.world_name + "_button";
        worldText.text = (string)(LocalizableString)world.world_name;

        transform.SetParent(gameController.worldParentPanel);
        transform.localScale = new Vector3(1f, 1f, 1f);

        GetComponent<Button>().interactable = world.unlocked;
        lockPanelPurchaseButton.SetActive(!world.unlocked);
    }

    public void HandleClick()
    {
        gameController.selectedWorld = data;
        gameController.WorldButtonClicked(data.levels, data.world_id);
        SoundManager.instance.PlaySingle(gameController.Episode_Sound);
    }

    public void HandleLockClick()
    {
        SoundManager.instance.PlaySingle(gameController.Window_Sound);
        // The coroutine is started on the GameController, so it keeps running even if this button
        // is disabled or destroyed.
        gameController.StartCoroutine(gameController.StartSalesPanel());
    }
}
