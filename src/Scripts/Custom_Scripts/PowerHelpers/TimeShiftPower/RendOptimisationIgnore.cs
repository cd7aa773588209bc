using UnityEngine;

/// <summary>
/// Znacka: renderer na tomto objekte si optimalizacia rendererov (podla toho, co hrac videl) nema vsimat,
/// napr. TimeShiftSplatter si svoj renderer zapina a vypina sam.
/// </summary>
public class RendOptimisationIgnore : MonoBehaviour
{
}
