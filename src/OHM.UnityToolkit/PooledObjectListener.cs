namespace OHM.UnityToolkit
{
	public interface PooledObjectListener
	{
		void OnRelease();
		void OnReset();
	}
}
