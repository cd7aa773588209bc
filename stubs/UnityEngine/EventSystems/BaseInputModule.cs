// Stand-in for the Unity engine (not Unity's code): the input modules of an EventSystem (present and enabled; no input is processed).
namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
    }

    /// <summary>
    /// Unlike Unity's, this module sends no pointer, keyboard or navigation events.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule
    {
    }
}
