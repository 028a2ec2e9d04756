using UnityEngine;

namespace OHM.UnityToolkit
{
	public abstract class UniqueInstance<T> : MonoBehaviour where T : UniqueInstance<T>
	{
		private static T instance;

		// Looked up on demand, so it answers even before this object's Awake.
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<T>();
				}
				return instance;
			}
		}

		protected virtual void Awake()
		{
			instance = (T)this;
		}
	}
}
