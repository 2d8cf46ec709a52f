// Stand-in for the Exploder asset's ExploderSingleton and ExploderObject (Exploder.Utils / Exploder): exploding an object deactivates it.
using UnityEngine;

namespace Exploder
{
	public class ExploderObject : MonoBehaviour
	{
		/// <summary>
		/// Breaks the object into pieces; the stand-in makes no pieces and hides the original, as
		/// the explosion does once it has replaced the object by its fragments.
		/// </summary>
		public void ExplodeObject(GameObject obj)
		{
			if (obj != null)
			{
				obj.SetActive(false);
			}
		}
	}
}

namespace Exploder.Utils
{
	public class ExploderSingleton : MonoBehaviour
	{
		private static ExploderObject instance;

		/// <summary>
		/// The scene's exploder. A scene without one gets one on first use.
		/// </summary>
		public static ExploderObject ExploderInstance
		{
			get
			{
				if (instance == null)
				{
					instance = Object.FindObjectOfType<ExploderObject>();
				}
				if (instance == null)
				{
					GameObject go = new GameObject("Exploder");
					instance = go.AddComponent<ExploderObject>();
				}
				return instance;
			}
		}
	}
}
