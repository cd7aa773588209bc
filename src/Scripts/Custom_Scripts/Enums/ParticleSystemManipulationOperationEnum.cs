/// <summary>
/// Play, Stop or Pause a particle system; Play is the default 0.
/// </summary>
public enum ParticleSystemManipulationOperationEnum
{
    Play = 0,
    Stop = 1,
    Pause = 2,
}
