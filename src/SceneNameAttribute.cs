/*
 * Property attribute with no members, usable only as a marker on serialized fields.
 */
using UnityEngine;

public class SceneNameAttribute : PropertyAttribute
{}
