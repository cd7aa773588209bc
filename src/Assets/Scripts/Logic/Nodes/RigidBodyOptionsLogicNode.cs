using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

	public class RigidBodyOptionsLogicNode : BaseGUILogicNode
	{
		[SerializeField] private ObjectIDListForLogicNode _objectsToChange;
		[SerializeField] private bool _isKinematic;

		[SerializeField]
		private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

		public bool IsKinematic
		{
			get { return _isKinematic; }
			set { _isKinematic = value; }
		}
		
		public ObjectIDListForLogicNode ObjectsToChange
		{
			get { return _objectsToChange; }
			set
			{
				if (value == null)
					return;
				_objectsToChange = value;
			}
		}
		
		public override bool SlotIn1
		{
			get
			{
				return true;
			}
		}

		public override List<LogicTransition> SlotOut1
		{
			get
			{
				return _slotOut1;
			}
		}

		public override string GetHelpString()
		{
			return
				"Description: Zmeni layer objektu.\n\n" +
					"Params:\n\n" +
					"In: Iba I1\n\n" +
					"Out: Vzdy O1\n\n" +
					"Duration: 0\n\n";
		}

		public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
		{
			base.NodeExecutionStart(timeStart, signalINFlags, logic);
			int objectsToChangeCount = ObjectsToChange.Count;
			
			IdentifiableComponent objectToChange;
			for (int i = 0 ; i < objectsToChangeCount; ++i)
			{
				objectToChange = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ObjectsToChange.List[i]);
				if (objectToChange == null)
					continue;
				Rigidbody rigidBodyToChange = objectToChange.gameObject.GetComponent<Rigidbody>();
				if (rigidBodyToChange != null)
				{
					if (IsKinematic)
					{
						rigidBodyToChange.isKinematic = true;
					}
					else
					{
						rigidBodyToChange.isKinematic = false;
					}
				}
			}
		}

		public override NodeSlotEnum NodeExecutionFinish()
		{
			base.NodeExecutionFinish();
			return NodeSlotEnum.S1;
		}

		public override BaseLogicNode MakeCopyOfLogicNode()
		{
			RigidBodyOptionsLogicNode copy = ScriptableObject.CreateInstance<RigidBodyOptionsLogicNode>();
			
			copy._slotOut1 = SlotOut1;
			copy._objectsToChange = ObjectsToChange;
			copy._isKinematic = IsKinematic;

			copy.GameControllingFlags = GameControllingFlags;
			
			return copy;
		}
	}
