/// <summary>
/// Optimalizacny komponent s identifikatorom: podla postupu hry (co si hrac pozrel, v akom stave je hra) si vyhodnoti svoj stav
/// (EvaluateGameProgress) a potom ho aplikuje na scenu (Apply). Registruje sa cez ComponentsManager.RegisterIDOptComponent,
/// ComponentsManager.RefreshOptimizationComponents() ho prepocita.
/// Nie je medzi IDComponentmi (TryGetIDComponent), aby nekolidoval s IdentifiableComponent s rovnakym ID na tom istom objekte.
/// </summary>
public abstract class IdentifiableOptComponent : IdentifiableComponent
{
    /// <summary>
    /// Vyhodnoti stav komponentu podla aktualneho postupu hry. Nic nemeni na scene, to robi az Apply().
    /// </summary>
    public abstract void EvaluateGameProgress();

    /// <summary>
    /// Aplikuje stav vyhodnoteny v EvaluateGameProgress() na scenu.
    /// </summary>
    public abstract void Apply();

    protected override bool Register()
    {
        return MonoSingleton<ComponentsManager>.Instance.RegisterIDOptComponent(this);
    }

    protected override void UnRegister()
    {
        MonoSingleton<ComponentsManager>.Instance.UnRegisterIDOptComponent(this);
    }
}
