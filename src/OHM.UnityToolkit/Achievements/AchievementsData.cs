using System;

namespace OHM.UnityToolkit.Achievements
{
	[Serializable]
	public class AchievementsData
	{
	}
}
