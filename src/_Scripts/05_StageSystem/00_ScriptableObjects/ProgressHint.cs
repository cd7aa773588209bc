/*
 * Collects hints together with lists of value nodes for game progress and excluded progress, a
 * string prefix and a counter for hint identifiers. The progress list setters accept null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProgressHint : ScriptableObject
{
    [SerializeField]
    private int UniqueIdentifierPoolForHints = 0;

    public List<Hint> progressHints = new List<Hint>();

    public string UniqueLocalPrefix = string.Empty;

    [SerializeField]
    private List<ValueNode> _gameProgress = new List<ValueNode>();

    [SerializeField]
    private List<ValueNode> _excludedProgress = new List<ValueNode>();

    public List<ValueNode> GameProgress
    {
        get
        {
            return _gameProgress;
        }
        set
        {
            _gameProgress = value;
        }
    }
    public List<ValueNode> ExcludedProgress
    {
        get
        {
            return _excludedProgress;
        }
        set
        {
            _excludedProgress = value;
        }
    }

    /// <summary>
    /// Returns the counter and then increments it, so successive calls on a fresh asset yield 0, 1,
    /// 2.
    /// </summary>
    public int GetUniqueIdentifierForHint()
    {
            return UniqueIdentifierPoolForHints ++;
    }
}
