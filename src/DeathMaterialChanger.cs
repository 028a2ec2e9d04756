using OHM.UnityToolkit;
using UnityEngine;

public class DeathMaterialChanger : MonoBehaviour, IHealthListener, PooledObjectListener
{
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Material aliveMaterial;
    [SerializeField] private Material deadMaterial;

    /// <summary>
    /// Forces the alive look when the object is created and when the pool hands it back.
    /// HealthChanged swaps the material afterwards.
    /// </summary>
    public void Start()
    {
        OnReset();
    }

    public void HealthChanged(Health health)
    {
        meshRenderer.material = health.Alive ? aliveMaterial : deadMaterial;
    }

    public void OnRelease()
    {
    }

    public void OnReset()
    {
        meshRenderer.material = aliveMaterial;
    }
}
