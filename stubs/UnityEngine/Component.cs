// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): components and their messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // The lifecycle messages the engine sends.
    internal enum Message { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnTriggerEnter, OnTriggerStay, OnTriggerExit }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, enabledState, started, startPending;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner.transform; } }

        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }

        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        public bool CompareTag(string tag) { return owner.CompareTag(tag); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        // Whether the component takes part in OnEnable/Update (Behaviour: its enabled flag).
        internal virtual bool IsEnabled { get { return true; } }

        // Receives a lifecycle message; engine components override it, scripts answer through their own methods.
        internal virtual void Receive(Message message, object argument) { }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (owner != null) Engine.Refresh(owner);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && owner != null && owner.activeInHierarchy; } }

        internal override bool IsEnabled { get { return m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal override void Receive(Message message, object argument)
        {
            var method = Messages.Find(GetType(), message);
            if (method == null) return;
            var result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            // Start may be a coroutine.
            if (message == Message.Start && result is IEnumerator routine) StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }

        /// <summary>
        /// Matches only the enumerator first passed to StartCoroutine; Unity's string-based
        /// StartCoroutine and StopCoroutine, and its StopAllCoroutines, are not provided here.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.Root == routine); }

        public static void print(object message) { Debug.Log(message); }
    }
}
