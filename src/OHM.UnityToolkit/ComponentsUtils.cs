using System;
using UnityEngine;

namespace OHM.UnityToolkit
{
	public static class ComponentsUtils
	{
		public static T GetRequiredComponent<T>(this Component component) where T : Component
		{
			T result = component.GetComponent<T>();
			if (result == null)
			{
				throw new InvalidOperationException("Missing required component " + typeof(T).Name + " on " + component.name);
			}
			return result;
		}
	}
}
