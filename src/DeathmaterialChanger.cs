using UnityEngine;

public class DeathMaterialChanger : MonoBehaviour, IHealthListener
{
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Material aliveMaterial;
    [SerializeField] private Material deadMaterial;

    /// <summary>
    /// Forces the alive look when the object is created. HealthChanged swaps the material
    /// afterwards.
    /// </summary>
    public void Start()
    {
        meshRenderer.material = aliveMaterial;
    }

    public void HealthChanged(Health health)
    {
        meshRenderer.material = health.Alive ? aliveMaterial : deadMaterial;
    }
}
