/*
 * Abstract node type that adds nothing to the game-controlling node.
 */
using UnityEngine;

public abstract class BaseGUILogicNode : GameControlingLogicNode {
}
