/*
 * Empty component; MainScene adds it and gives it to GameController.
 */
using UnityEngine;

public class DebugController : MonoBehaviour
{
}
