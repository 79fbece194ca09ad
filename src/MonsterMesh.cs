using UnityEngine;

/// <summary>
/// The root of a monster's mesh prefab.
/// </summary>
public class MonsterMesh : MonoBehaviour {

    public Animator animator;
}
