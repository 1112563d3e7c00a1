// Stand-in for UnityEngine.EventSystems.EventSystem (uGUI) with its standalone input module's part: the enabled event
// systems, the current selection (select/deselect handlers run on change), the first selection taken when the module
// activates (its first Update), and IUpdateSelectedHandler sent to the selection each later frame. No pointer input.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        [SerializeField]
        private GameObject m_FirstSelected;

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private bool m_ModuleActive;

        static EventSystem()
        {
            Host.WorldReset += () => s_EventSystems.Clear();
        }

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
            m_CurrentSelected = selected;
            Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            m_SelectionGuard = false;
        }

        // As uGUI's ExecuteEvents.Execute: every active and enabled component of an active object implementing the handler.
        internal static void Execute<T>(GameObject target, Action<T> handler) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                T h = component as T;
                if (h == null)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                handler(h);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            if (m_ModuleActive)
            {
                m_ModuleActive = false;
                SetSelectedGameObject(null);
            }
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            if (!m_ModuleActive)
            {
                m_ModuleActive = true;
                SetSelectedGameObject(m_CurrentSelected != null ? m_CurrentSelected : m_FirstSelected);
                return;
            }
            // Only IUpdateSelectedHandler reaches the selection in this stub, unlike uGUI's
            // StandaloneInputModule, which also sends move, submit and cancel events from its
            // input axes and buttons.
            if (m_CurrentSelected != null)
            {
                BaseEventData data = new BaseEventData(this);
                Execute<IUpdateSelectedHandler>(m_CurrentSelected, h => h.OnUpdateSelected(data));
            }
        }
    }
}
