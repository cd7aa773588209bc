// Stand-in for the Unity engine (not Unity's code): EventSystem, the enabled event systems (the first is current), the selected UI object and the input module in use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> Enabled = new List<EventSystem>();

        [NonSerialized] GameObject _selected;
        [NonSerialized] bool _selecting;

        public static EventSystem current { get { return Enabled.Count > 0 ? Enabled[0] : null; } }

        public GameObject currentSelectedGameObject { get { return _selected; } }
        public bool alreadySelecting { get { return _selecting; } }

        public BaseInputModule currentInputModule { get { return GetComponents<BaseInputModule>().FirstOrDefault(m => m.IsActive()); } }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            _selecting = true;
            _selected = selected;
            _selecting = false;
        }

        protected void OnEnable() { Enabled.Add(this); }
        protected void OnDisable() { Enabled.Remove(this); }
    }
}
