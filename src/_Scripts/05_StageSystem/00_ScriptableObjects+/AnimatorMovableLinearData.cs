/*
 * Adds no members of its own; it is a separate type that reuses the simple movable data.
 */
using UnityEngine;

public class AnimatorMovableLinearData : AnimatorMovableSimpleData {
}
