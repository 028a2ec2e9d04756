using System;

namespace OHM.UnityToolkit.Inventory
{
	[Serializable]
	public class TransactionUnit<TType>
	{
		public TType type;
		public int count;

		public TransactionUnit(TType type, int count)
		{
			this.type = type;
			this.count = count;
		}
	}
}
