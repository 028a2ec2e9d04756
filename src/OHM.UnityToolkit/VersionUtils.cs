/*
 * Wraps the application's version string in a VersionData.
 */
using UnityEngine;

namespace OHM.UnityToolkit
{
	public static class VersionUtils
	{
		public static VersionData GetVersionData()
		{
			return new VersionData(Application.version);
		}
	}
}
