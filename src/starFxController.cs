using System.Collections;
using UnityEngine;

/// <summary>
/// The stars of the results modal: once shown, reveals count stars one after another.
/// </summary>
public class starFxController : MonoBehaviour
{
    public GameObject[] stars;
    public int count;
    public float delay = 0.3f;

    void OnEnable()
    {
        StartCoroutine(ShowStars());
    }

    IEnumerator ShowStars()
    {
        // count is set in the same frame the modal is shown.
        yield return null;
        for (int i = 0; i < count && i < stars.Length; i++)
        {
            yield return new WaitForSeconds(delay);
            stars[i].SetActive(true);
            SoundManager.instance.PlaySingle(GameController.Instance.Star_Sound[0]);
        }
    }

    public void Reset()
    {
        StopAllCoroutines();
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }
    }
}
