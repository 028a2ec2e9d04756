using UnityEngine;

namespace OHM.UnityToolkit
{
	public class PrefabSpawner : MonoBehaviour
	{
		[SerializeField] private GameObject prefab;
		[SerializeField, HideInInspector] private GameObject spawned;

		public void Spawn()
		{
			if (this.spawned != null)
			{
				Destroy(this.spawned);
			}

			this.spawned = Instantiate(this.prefab);
			this.spawned.transform.SetParent(this.transform, false);
			this.spawned.SetActive(true);
		}
	}
}
