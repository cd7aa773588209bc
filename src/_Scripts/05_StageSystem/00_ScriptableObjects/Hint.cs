/*
 * One hint with an index span, localisation keys, value nodes and its own counter for identifiers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hint : ScriptableObject
{

    public int InternalIndexStart = 0;
    public int InternalIndexEnd = 0;


    [SerializeField]
    private int UniqueIdentifierPoolForHintLevel = 0;
    

    public int HintUniqueIdentifier;

    public List<LocalisationKey> localizationKeys = new List<LocalisationKey>();

    public List<ValueNode> valueNodes = new List<ValueNode>();

    /// <summary>
    /// Post-increment: successive calls return 0, then 1, and so on.
    /// </summary>
    public int GetNextUniqueIdentifierForHintLevel()
    {
        return UniqueIdentifierPoolForHintLevel++;
    }

    /// <summary>
    /// Start 2 and End 5 give 3; the result is negative if End is below Start.
    /// </summary>
    public int InternalIndexEndMinusStart()
    {
        return InternalIndexEnd - InternalIndexStart;
    }
}
