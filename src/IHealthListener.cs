public interface IHealthListener
{
	void HealthChanged(Health health);
}
