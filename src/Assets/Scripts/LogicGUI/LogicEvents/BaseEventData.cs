using System;

/// <summary>
/// Zaklad vsetkych eventov, ktore sa posielaju do LogicHandler.NewEvent(...). GraphicalLogicHandler porovnava EventType
/// s TypeOfEvent event verifiera a len zhodnym verifierom event preda.
/// </summary>
public abstract class BaseEventData
{
    /// <summary>
    /// Typ eventu, kazdy potomok vracia svoj vlastny typ (typeof(...EventData)).
    /// </summary>
    public abstract Type EventType
    {
        get;
    }
}
