// Stand-in for the FilterDistorted image-effect plug-in (game-over shader); rendering is not rebuilt.
using UnityEngine;

public class FilterDistorted : MonoBehaviour
{
}
