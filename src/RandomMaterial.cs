using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
    public Material[] RandomMaterials;
    Renderer rend;

    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<Renderer>();
        // Random.Range with int arguments excludes the upper bound, so every index is valid; an
        // empty array throws.
        rend.material = RandomMaterials [ Random.Range ( 0 , RandomMaterials.Length ) ];
    }
}
