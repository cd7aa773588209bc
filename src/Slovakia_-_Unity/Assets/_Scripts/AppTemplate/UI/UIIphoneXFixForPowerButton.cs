/*
 * Empty component that only requires a RectTransform on its GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIIphoneXFixForPowerButton : MonoBehaviour
{
}
