/*
 * Keeps references to panel prefabs set in the Inspector and, when Unity calls Start, instantiates
 * one copy of the game panel prefab into the scene.
 */
using UnityEngine;

public class GamePanelManager : MonoBehaviour
{
    public GameObject prefabGamePanel;
    public GameObject prefabGamePausePanel;
    public GameObject prefabGameOverPanel;

    public GameObject prefabMainMenuPanel;
    public GameObject prefabStoryPanel;

    public GameObject prefabSplashScreenPanel;
    public GameObject prefabPausePanel;
    // Use this for initialization
    void Start()
    {
        Instantiate(prefabGamePanel);

    }
}
