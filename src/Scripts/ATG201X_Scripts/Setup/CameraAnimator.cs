/*
 * Defines the camera animation enums. They cover orbiting or source-to-target movement in local or
 * world space, the angle axis, which animator a phase drives, and phase commands, whose values are
 * implicitly 0 to 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

#region ENUMS
public enum CameraTypeEnum
{
    AroundTargetLocal = 0,
    AroundTargetWorld = 1,
    FromSourceToTargetLocal = 2,
    FromSourceToTargetWorld = 3,
    AroundSourceLocal = 4,
    AroundSourceWorld = 5,
}

public enum CameraAngleTypeEnum
{
    Horizontal = 0,
    Vertical = 1,
}

public enum CameraPhaseAnimatorEnum
{
    SourceAnimator = 0,
    TargetAnimator = 1,
    BothAnimators = 2,
}

public enum CameraPhaseAnimatorCommandEnum
{
    Start,
    Stop,
    Reset,
    Pause,
    Unpause,
}

#endregion
