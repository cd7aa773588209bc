/*
 * Uses only the base behaviour: renderer visibility and window signals, without animation.
 */
using UnityEngine;

public class TimeShiftObjectDiscrete : TimeShiftObjectBase
{
}
