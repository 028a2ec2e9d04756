using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit.Inventory
{
	[Serializable]
	public class TransactionUnitList<TU>
	{
		public List<TU> units = new List<TU>();
	}
}
