/*
 * Declares shared game enums for profile results, axis and animator modes, arithmetic and
 * comparison operators, logging levels and tags, cursor modes, persistence and receiver edits, and
 * fade timing. Most members carry explicit integer values. Unity serializes enum fields as those
 * integers, so renumbering a member changes what stored fields mean.
 */
using System;

/// <summary>
/// Result codes start at 1, so a default value of 0 matches no member.
/// </summary>
public enum ActivateProfileResultEnum
{
    Succefull = 1,
    EmptyName = 2,
    NameNotFound = 3,
    AlreadyActive = 4,
}

public enum AddProfileResultEnum
{
    Succefull = 1,
    EmptyName = 2,
    DuplicitName = 3,
    WrongCharacters = 4,
    NameTooLong = 5,
    TooManyProfiles = 6,
}

[Serializable]
public enum AngularUpTypeEnum
{
    UpIs_Y = 0,
    UpIs_X = 1,
    UpIs_Z = 2,
}

public enum AnimatorMovementTypeEnum
{
    StartedMoving = 0,
    EndedMoving = 1,
    DeltaMoving = 2,
}

public enum AnimatorTriggerTypeEnum
{
    ImmediateTrigger = 0,
    OrdinaryTrigger = 1,
    AnyTrigger = 2,
}

public enum AnyComponentManipulationOperationEnum
{
    Activate = 0,
    Deactivate = 1,
}

public enum ArithmeticOperationEnum
{
    Addition = 0,
    Subtraction = 1,
    Multiplication = 2,
    Division = 3,
}

public enum BugReportPriorityEnum
{
    DEBUG = 0,
    WARNING = 1,
    ERROR = 2,
    INFO = 3,
}

public enum BugReportTagsEnum
{
    DEBUG = 0,
    SUCCESS = 1,
    ERROR = 2,
    INFORMATION = 3,
    EXCEPTION = 4,
    PROGRESSNODE = 5,
    LOGICNODE = 6,
    GLOBALINFORMATION = 7,
    UNKNOWN = 8,
}

public enum ColliderManipulationOperationEnum
{
    Activate = 0,
    Deactivate = 1,
}

public enum CompareOperationEnum
{
    Less = 0,
    LessOrEqual = 1,
    Equal = 2,
    GreaterOrEqual = 3,
    Greater = 4,
}

[Serializable]
public enum ControlOverGameInitPower
{
    NoChange = 0,
    NoPowerActive = 1,
    EchoActive = 2,
    TimeShiftAnomalyActive = 3,
}

/// <summary>
/// Also starts at 1; CursorUnDefinied is 4, not 0.
/// </summary>
public enum CursorTypeEnum
{
    SoftwareHardware = 1,
    SoftwareOnly = 2,
    HardwareOnly = 3,
    CursorUnDefinied = 4,
}

public enum DataPersistenceOperationEnum
{
    SaveAll = 0,
    LoadAll = 1,
}

public enum EditInputPlaneMarkerEnum
{
    AssignInputPlaneMarker = 0,
    ClearInputPlaneMarker = 1,
}

public enum EditRecieverTypeEnum
{
    AddReciever = 0,
    RemoveReciever = 1,
    ClearRecievers = 2,
}

public enum ExecuteOnActionAnimatorOperationEnum
{
    InitAnimator = 0,
    ForceUpdate = 1,
}

/// <summary>
/// Members 3 to 6 are the variants that mention a collision; members 0 to 2 have none.
/// </summary>
public enum FadeInOutStatus
{
    In = 0,
    Out = 1,
    InOut = 2,
    In_OutAfterCollision = 3,
    InAfterCollision = 4,
    OutAfterCollision = 5,
    InOutAfterCollision = 6,
}
