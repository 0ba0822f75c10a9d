using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// One tile of the board. A tap slides it into the empty cell beside it.
/// </summary>
public class TileController : MonoBehaviour
{
    public static bool isSliding;
    public int tileNumber;
    public bool canSlide = true;
    public float slideTime = 0.1f;

    private static readonly Vector2[] _directions = { Vector2.right, Vector2.left, Vector2.up, Vector2.down };

    void OnMouseDown()
    {
        if (GameState.State != State.Play || !canSlide || isSliding)
            return;

        TutorialController.Instance.selectedTile = gameObject;
        Slide();
    }

    /// <summary>
    /// Moves the tile one cell into a neighbouring cell of the board where no active tile stands.
    /// The move is added to currentPosition in tile units, x to the right and y up. During Shuffle
    /// the tile moves at once; in play it slides and the move counts.
    /// </summary>
    public bool Slide()
    {
        GameController game = GameController.Instance;
        float size = game.TileSize;
        float edge = (game.puzzleSize - 1) / 2f * size + size / 2f;

        foreach (Vector2 direction in _directions)
        {
            Vector3 target = transform.localPosition + (Vector3)(direction * size);
            if (Mathf.Abs(target.x) > edge || Mathf.Abs(target.y) > edge)
                continue;

            if (game.pieces.Any(r => r != null && r.activeSelf && Vector2.Distance(r.transform.localPosition, target) < size / 2f))
                continue;

            game.currentPosition[tileNumber - 1] += direction;

            if (GameState.State == State.Shuffle)
            {
                transform.localPosition = target;
            }
            else
            {
                game.currentMoves++;
                SoundManager.instance.PlaySingle(game.Tile_Sound);
                StartCoroutine(SlideTo(target));
            }
            return true;
        }
        return false;
    }

    IEnumerator SlideTo(Vector3 target)
    {
        isSliding = true;
        Vector3 start = transform.localPosition;
        for (float t = 0; t < slideTime; t += Time.deltaTime)
        {
            transform.localPosition = Vector3.Lerp(start, target, t / slideTime);
            yield return null;
        }
        transform.localPosition = target;
        isSliding = false;
    }
}
