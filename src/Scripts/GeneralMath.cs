/*
 * Static readonly copies of eight Unity vectors: zero, one and the six axis directions. They are
 * set once when the class initialises, so code can refer to them as named fields.
 */
using UnityEngine;

public static class GeneralMath
{
    public static readonly  Vector3     VECTOR3_ZERO        = Vector3.zero;
    public static readonly  Vector3     VECTOR3_ONE         = Vector3.one;
    public static readonly  Vector3     VECTOR3_FORWARD     = Vector3.forward;
    public static readonly  Vector3     VECTOR3_BACK        = Vector3.back;
    public static readonly  Vector3     VECTOR3_UP          = Vector3.up;
    public static readonly  Vector3     VECTOR3_DOWN        = Vector3.down;
    public static readonly  Vector3     VECTOR3_LEFT        = Vector3.left;
    public static readonly  Vector3     VECTOR3_RIGHT       = Vector3.right;
}
