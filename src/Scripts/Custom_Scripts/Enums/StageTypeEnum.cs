/// <summary>
/// Six stage shapes: one object or curve, or source–target pairs of both.
/// </summary>
public enum StageTypeEnum
{
    SingleObject = 0,
    SingleCurve = 1,
    SourceObjectTargetObject = 2,
    SourceObjectTargetCurve = 3,
    SourceCurveTargetObject = 4,
    SourceCurveTargetCurve = 5,
}
