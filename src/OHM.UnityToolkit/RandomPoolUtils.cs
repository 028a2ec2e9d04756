using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit
{
	public static class RandomPoolUtils
	{
		public static T DrawElementFromPool<T>(this System.Random random, IEnumerable<RandomPoolElement<T>> pool)
		{
			int total = 0;
			foreach (RandomPoolElement<T> elem in pool)
			{
				total += elem.weight;
			}
			if (total <= 0)
			{
				throw new InvalidOperationException("Cannot draw from a pool with no weight");
			}

			double draw = random.NextDouble() * total;
			int cumulated = 0;
			foreach (RandomPoolElement<T> elem in pool)
			{
				cumulated += elem.weight;
				if (draw < cumulated)
				{
					return elem.element;
				}
			}
			throw new InvalidOperationException("Pool changed during the draw");
		}

		public static float MinMax(this System.Random random, float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		public static bool Bool(this System.Random random)
		{
			return random.Next(2) == 0;
		}
	}
}
