/*
 * Caches the ship body's material whose name contains HUD and the child particle systems, inactive
 * ones included. SetPickUps only checks a pickup count against the number of stripe positions.
 */
using UnityEngine;

public class HUDonBodyUI : MonoBehaviour
{
    private Material _HUDMaterial;
    [SerializeField] private float[] _stripePositions;
    private ParticleSystem[] _particles;

    void Start()
    {
        // Renderer.materials returns instanced copies, so the cached material belongs to this
        // renderer alone. If several names contain HUD, the last one wins.
        Material[] _materials = GetComponent<Renderer>().materials;
        foreach(Material material in _materials)
        {
            if(material.name.Contains("HUD"))
            {
                _HUDMaterial = material;
            }
        }
        SetPickUps(0);
        _particles = GetComponentsInChildren<ParticleSystem>(true);
    }

    public void SetPickUps(int NrofPickUps)
    {
        // Valid counts run from 0 to Length - 1; with three stripes, a count of 3 logs the
        // warning.
        if (NrofPickUps >= _stripePositions.Length)
        {
            Debug.LogWarning("Trying to add more pickups then stripes count on Ship body " );
            return;
        }
    }
}
