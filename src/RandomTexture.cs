using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RandomTexture : MonoBehaviour {

    public Material[] materials;

    public Material appliedMaterial;

    private Renderer renderer; // Renderer of this object

	// Use this for initialization
	void Awake () {
        renderer = GetComponent<Renderer>();

        // An empty or missing list keeps the material from the prefab.
        if (materials != null && materials.Length > 0)
        {
            SetMaterial(materials.RandomItem());
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    /* Apply material */
    public void SetMaterial(Material mat)
    {
        appliedMaterial = mat;
        // Setting renderer.material gives this renderer its own material instance, so other
        // objects sharing the asset are not changed.
        renderer.material = mat;
    }
}
