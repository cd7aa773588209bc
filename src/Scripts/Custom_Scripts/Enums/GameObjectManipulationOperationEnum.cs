/// <summary>
/// Activate, Deactivate or Destroy a GameObject; Activate is the default 0.
/// </summary>
public enum GameObjectManipulationOperationEnum
{
    Activate = 0,
    Deactivate = 1,
    Destroy = 2,
}
