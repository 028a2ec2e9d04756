using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit.Inventory
{
	[Serializable]
	public class Inventory<TType>
	{
		public TransactionUnitList<TransactionUnit<TType>> units = new TransactionUnitList<TransactionUnit<TType>>();

		public int GetCount(TType type)
		{
			TransactionUnit<TType> unit = Find(type);
			return unit != null ? unit.count : 0;
		}

		public void SetCount(TType type, int count)
		{
			TransactionUnit<TType> unit = Find(type);
			if (unit != null)
			{
				unit.count = count;
			}
			else
			{
				this.units.units.Add(new TransactionUnit<TType>(type, count));
			}
		}

		private TransactionUnit<TType> Find(TType type)
		{
			foreach (TransactionUnit<TType> unit in this.units.units)
			{
				if (EqualityComparer<TType>.Default.Equals(unit.type, type))
				{
					return unit;
				}
			}
			return null;
		}
	}
}
