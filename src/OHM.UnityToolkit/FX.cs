using System.Collections;
using OHM.UnityToolkit.Pooling;
using UnityEngine;

namespace OHM.UnityToolkit
{
	public class FX : MonoBehaviour
	{
		[SerializeField] private float duration;

		public FX PlayInstance(Transform at, Transform parent)
		{
			FX instance = PoolsManager.InstantiatePrefab(this, parent);
			instance.transform.position = at.position;
			instance.gameObject.SetActive(true);

			foreach (ParticleSystem particles in instance.GetComponentsInChildren<ParticleSystem>())
			{
				particles.Play();
			}

			instance.StartCoroutine(instance.ReleaseAfterDuration());
			return instance;
		}

		private IEnumerator ReleaseAfterDuration()
		{
			yield return new WaitForSeconds(this.duration);
			PoolsManager.ReleaseObject(this.gameObject);
		}
	}
}
