/// <summary>
/// Komponent, ktoremu BroadCastRegisterEventManager pri Awake zaregistruje eventy
/// (aj ked je jeho objekt neaktivny a jeho vlastny Awake este nebezal).
/// </summary>
public interface RegisterEventInterface
{
    void RegisterEvents();
}
