/*
 * Spawns a short-lived effect where the primary button or a tap goes down, and tracks idleness on
 * the GameController: each tap clears isIdle and restarts a timer that later sets it again.
 */
using UnityEngine;

public class TouchScreen : MonoBehaviour {

	public float time = .5f;
	public GameObject effect;
	private GameObject instantiatedObj;
	public Transform ScreenTaps;
    public GameController gameController;

	void Awake()
	{
		gameController = FindObjectOfType<GameController>();
	}

	void Update () {
        
        if (Input.GetMouseButtonDown(0))
        {
            gameController.isIdle = false;
            // A tap clears isIdle and schedules SetIdle to run 10 seconds after the last tap.
            CancelInvoke("SetIdle");
            InvokeRepeating("SetIdle", 10f, 11f);
            Vector3 clickPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            clickPos.z = 0;
            // The effect is parented under ScreenTaps at three-quarter scale and destroyed after
            // time seconds, 0.5 by default.
            instantiatedObj = Instantiate(effect, clickPos, Quaternion.identity);
            instantiatedObj.transform.SetParent(ScreenTaps);
            instantiatedObj.transform.localScale = new Vector3 (.75f, .75f, 1f);
            Destroy(instantiatedObj, time);
        }
	}

    void SetIdle()
    {
        // Cancelling at once means the repeating invoke fires only once per tap; in
        // MainMenuNavGacha or GameOver, isIdle stays false.
        CancelInvoke("SetIdle");
        if (GameState.State != State.MainMenuNavGacha && GameState.State != State.GameOver)
        {
            gameController.isIdle = true;
        }        
    }
}
