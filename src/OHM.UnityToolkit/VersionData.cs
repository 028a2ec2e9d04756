/*
 * Holds a version string whose long name adds a leading "v", so "1.2" becomes "v1.2".
 */
namespace OHM.UnityToolkit
{
	public class VersionData
	{
		private readonly string version;

		public VersionData(string version)
		{
			this.version = version;
		}

		public string GetVersionLongName()
		{
			return "v" + this.version;
		}
	}
}
