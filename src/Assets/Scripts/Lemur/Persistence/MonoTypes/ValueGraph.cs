using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds all ValueNodes and saves or loads their values as text.
/// </summary>
public class ValueGraph : PersistentScriptableObject
{
    //True if exist any CheckPoint Node.
    private bool cacheExistCheckPointNode = false;
    //False if cache is not done (cache resets when start).
    private bool cacheCheckPointDone = false;
    //List of all CheckPoint Nodes.
    private List<ValueNode> checkPointNodes = new List<ValueNode>();
    //Save each of one run once.
    private Dictionary<string, string> savedNodes = new Dictionary<string, string>();

    public delegate void ValueNodeEventHandler(ValueNode valNode);
    public event ValueNodeEventHandler ValueNodeChanged;

    /// <summary>
    /// Resets the value of every node to its init value
    /// </summary>
    public void InitAllValues()
    {
        for(int i = 0; i < ValueNodes.Count; i++)
        {
            ValueNodes[i].Value = ValueNodes[i].InitValue;
        }
    }

    /// <summary>
    /// Init all nodes' init values to 0
    /// </summary>
    public void ClearAllInitValues()
    {
        for(int i = 0; i < ValueNodes.Count; i++)
        {
            ValueNodes[i].InitValue = 0 ;
        }
    }

    private ValueNode FindValueNodeByName(string nameOfNode)
    {
        // A null or empty name matches nothing.
        if(string.IsNullOrEmpty(nameOfNode))
            return null;

        for(int i = 0; i < ValueNodes.Count; i++)
        {
            // Exact, case-sensitive match. The first node with the name wins.
            if(ValueNodes[i].NodeName.Equals(nameOfNode))
                return ValueNodes[i];
        }

        return null;
    }

    /// <summary>
    /// stores the sentence for ValueNodes, since there is just 1 VG in the whole game and uses it like a base class
    /// there is not need to create several nodes structure and we can add just certein ValueNodes to this node and store
    /// all the opportunities for upgrading in this single ValueGraph. ref.:ScriptableObjects in Unity
    /// </summary>
    [SerializeField]
    private List<ValueNode> _valueNodes = new List<ValueNode>();
    public List<ValueNode> ValueNodes
    {
        get
        {
            return _valueNodes;
        }
        private set
        {
            _valueNodes = value;
        }
    }
    #region persistence interface
    ///<summary>
    /// To load the data use the information in the string sent as parameter.
    /// It should do all initialization directly in the method.
    /// </summary>
    public override void LoadObjectFromSavedData(string data)
    {
        //at first init all nodes and then read the sentence and change the value according to it
        InitAllValues();

        // Empty data leaves every node at its init value.
        if (string.IsNullOrEmpty(data))
            return;

        StringReader sr = null;

        try
        {
            sr = new StringReader(data);
            // Format: a count line, then a name line and a value line per node, e.g. "2", "A",
            // "1", "B", "0.5". Unknown names are skipped.
            int count = int.Parse(sr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                string nodeName = sr.ReadLine();
                float value = float.Parse(sr.ReadLine());

                ValueNode node = FindValueNodeByName(nodeName);
                if (node != null)
                    node.Value = value;
            }
        }
        catch (Exception ex)
        {
            // On a parse error, nodes read before it keep their loaded values and the rest stay at
            // init.
            Logging.LogBugReportException(ex.Message + ex.StackTrace);
        }
        finally
        {
            if (sr != null)
                sr.Close();
        }
    }

    /// <summary>
    /// Public hook so node changes can notify listeners.
    /// </summary>
    public void FireEventValueChanged(ValueNode onThisNode)
    {
        if (ValueNodeChanged != null)
            ValueNodeChanged(onThisNode);
    }

    // sometimes the value graph is filled with null values or empty lists,
    // (don't know why, since it is persistent), this function removes it.
    public void ConsistencyCheck()
    {
        if (ValueNodes == null)
            return;

        for(int i = 0; i < ValueNodes.Count; i++)
        {
            if(ValueNodes[i] == null)
            {
                // Stepping back revisits this index, so the element that shifted into it is not
                // skipped.
                ValueNodes.RemoveAt(i);
                i--;
            }
            else
            {
                for(int j = 0; j < ValueNodes[i].DependencyList.Count; j++)
                {
                    if(ValueNodes[i].DependencyList[j] == null)
                    {
                        ValueNodes[i].DependencyList.RemoveAt(j);
                        j--;
                    }
                }
            }
        }
    }

    ///<summary>
    ///Returns the object data in a string to be saved
    ///</summary>
    public override string GetObjectDataForSaving()
    {
        string st = string.Empty;
        // As soon as any progress node is a checkpoint, only the checkpoint chains are saved.
        if (checkExistCheckPointNode())
        {
            st = saveAllNodesAccordingToCheckPointNodes();
        }
        else
        {
            st = saveAllNodes();
        }
        return st;
    }

    /// <summary>
    /// Check if exist any CheckPoint Node.
    /// </summary>
    /// <returns>If exist any CheckPoint Node, return true.</returns>
    private bool checkExistCheckPointNode()
    {
        int valueNodesCount = ValueNodes.Count;
        // The result is cached until InitPersistent resets it. Checkpoint flags changed in between
        // are not picked up.
        if (cacheCheckPointDone)
            return cacheExistCheckPointNode;

        for (int i = 0; i < valueNodesCount; i++)
        {
            if ((ValueNodes[i] as ProgressValueNode) != null)
            {
                ProgressValueNode pvn = ValueNodes[i] as ProgressValueNode;
                if (pvn.IsCheckPoint)
                {
                    cacheExistCheckPointNode = true;
                    // Appends to checkPointNodes, which is why InitPersistent clears the list
                    // before the cache is rebuilt.
                    checkPointNodes.Add(ValueNodes[i]);
                }
            }
        }

        cacheCheckPointDone = true;

        return cacheExistCheckPointNode;
    }

    /// <summary>
    /// Saving all valueNodes
    /// </summary>
    /// <returns>Return string that contains all nodes seperated by NewLine Environment</returns>
    private string saveAllNodes()
    {
        // With no nodes this returns null, which the loader treats as empty data.
        if (ValueNodes.Count <= 0)
            return null;

        List<string> sb = new List<string>();

        int count = ValueNodes.Count;
        sb.Add(count.ToString());

        for (int i = 0; i < count; i++)
        {
            if (ValueNodes[i] == null)
                continue;

            if (string.IsNullOrEmpty(ValueNodes[i].NodeName)) // this happens sometimes :-(
                continue;

            sb.Add(ValueNodes[i].NodeName);
            sb.Add(ValueNodes[i].Value.ToString());
        }

        return string.Join(Environment.NewLine, sb.ToArray());
    }

    /// <summary>
    /// Each checkpoint is saved with its non-checkpoint progress dependencies. A checkpoint whose
    /// value is true saves its own current Value, a false one saves its InitValue.
    /// </summary>
    private string saveAllNodesAccordingToCheckPointNodes()
    {
        if (ValueNodes.Count <= 0)
            return null;

        List<string> sb = new List<string>();

        savedNodes.Clear();
        int cpCount = checkPointNodes.Count;

        for (int i = 0; i < cpCount; i++)
        {
            if (checkPointNodes[i] == null)
                continue;

            if (string.IsNullOrEmpty(checkPointNodes[i].NodeName)) // this happens sometimes :-(
                continue;

            checkDepedencyNodesValues(checkPointNodes[i], sb, checkPointNodes[i].GetValueAsBool);
        }

        // The count is only known after the walk, so it is inserted first at the end. savedNodes
        // lets each name be written once.
        sb.Insert(0, savedNodes.Count.ToString());

        return string.Join(Environment.NewLine, sb.ToArray());
    }

    /// <summary>
    /// First write wins. Returns false if the name was already saved, so the caller skips it.
    /// </summary>
    private bool addToSaveDictionary(string hash, string value)
    {
        string val;
        bool canSave = false;

        if (!savedNodes.TryGetValue(hash, out val))
        {
            savedNodes.Add(hash, value);
            canSave = true;
        }

        return canSave;
    }

    private void checkDepedencyNodesValues(ValueNode root, List<string> sb, bool checkPointNodeValue)
    {
        if (checkPointNodeValue)
        {
            if (addToSaveDictionary(root.NodeName, root.Value.ToString()))
            {
                sb.Add(root.NodeName);
                sb.Add(root.Value.ToString());
            }

        }
        else
        {
            // The name is still recorded so a later checkpoint chain cannot write this node with
            // its current value.
            if (addToSaveDictionary(root.NodeName, root.Value.ToString()))
            {
                sb.Add(root.NodeName);
                sb.Add(root.InitValue.ToString());
            }
        }

        int DependencyCount = root.DependencyList.Count;
        for (int j = 0; j < DependencyCount; j++)
        {
            if (root.DependencyList[j] != null)
            {
                // Only ProgressValueNode dependencies are followed. Nested checkpoints are skipped
                // because each is walked as its own root.
                if (root.DependencyList[j] as ProgressValueNode != null)
                {
                    ProgressValueNode pvn = root.DependencyList[j] as ProgressValueNode;
                    if (pvn.IsCheckPoint) continue;

                    // Dependencies inherit the root's flag, so the whole chain is saved the same
                    // way.
                    checkDepedencyNodesValues(root.DependencyList[j], sb, checkPointNodeValue);
                }
            }

        }
    }

    /// <summary>
    /// Resets all values and forces the checkpoint cache to rebuild on the next save.
    /// </summary>
    public override void InitPersistent()
    {
        InitAllValues();
        cacheCheckPointDone = false;
        checkPointNodes.Clear();
    }
    #endregion
}
