// Stand-in for UnityEngine's Component and Behaviour (owner GameObject, GetComponent family, enabled with OnEnable/OnDisable).

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner != null ? owner.transform : null; }
		}

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		// Called by the core once the component belongs to its GameObject (also for Instantiate copies).
		internal virtual void OnAddedInternal()
		{
		}

		// Called by the core when the component (or its GameObject) is destroyed.
		internal virtual void OnDestroyedInternal()
		{
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && owner != null && !IsDestroyed && mb.awoken && owner.activeInHierarchy)
				{
					if (value) EngineHost.CallEnable(mb);
					else EngineHost.CallDisable(mb);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && owner != null && owner.activeInHierarchy; }
		}
	}
}
