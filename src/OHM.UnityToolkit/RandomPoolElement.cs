using System;

namespace OHM.UnityToolkit
{
	[Serializable]
	public class RandomPoolElement<T>
	{
		public T element;
		public int weight;
	}
}
