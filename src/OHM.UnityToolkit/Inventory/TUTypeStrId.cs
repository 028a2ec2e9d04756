using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit.Inventory
{
	[Serializable]
	public class TUTypeStrId<TCategory>
	{
		public TCategory category;
		public string id;

		public TUTypeStrId(TCategory category, string id)
		{
			this.category = category;
			this.id = id;
		}

		public override bool Equals(object obj)
		{
			TUTypeStrId<TCategory> other = obj as TUTypeStrId<TCategory>;
			return other != null
				&& EqualityComparer<TCategory>.Default.Equals(this.category, other.category)
				&& this.id == other.id;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(this.category, this.id);
		}
	}
}
