// Stand-in for UnityEngine's Component and Behaviour: attached to a GameObject; enabled flag with OnEnable/OnDisable.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Component, this stub has no CompareTag, SendMessage or GetComponents, so go
	/// through gameObject for those.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go != null ? go.name : ""; } set { if (go != null) go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

		// Per-component cleanup before it is destroyed (OnDisable/OnDestroy for behaviours).
		internal virtual void Teardown() { }

		internal void DestroyComponent()
		{
			if (destroyed) return;
			Teardown();
			go.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				OnEnabledChanged();
			}
		}

		public bool isActiveAndEnabled => _enabled && !destroyed && go != null && go.activeInHierarchy;

		internal void SetEnabledRaw(bool value) => _enabled = value;
		internal virtual void OnEnabledChanged() { }
	}
}
