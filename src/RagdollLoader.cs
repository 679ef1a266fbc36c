/*
 * Swaps this model for a ragdoll copy in the same pose. Load creates the ragdoll prefab beside
 * this object, copies position, rotation and scale transform by transform, hides this object and
 * returns the copy's hips. ExplosionLoad and PunchLoad call Load and then push the copy's
 * rigidbodies.
 */
using UnityEngine;

public class RagdollLoader : MonoBehaviour {

    public GameObject ragdoll;
    public GameObject newModel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public Transform Load()
    {
        newModel = Instantiate(ragdoll, transform.position, transform.rotation);
		newModel.transform.parent = transform.parent;
        Transform[] modelTransform = GetComponentsInChildren<Transform>();
        Transform[] newTransform = newModel.GetComponentsInChildren<Transform>();

        Transform hips = null;
        for (int i = 0; i < modelTransform.Length; i++)
        {
            // Transforms are paired by index, so the prefab's hierarchy must list its bones in the
            // same order as this model's and hold at least as many.
            newTransform[i].position = modelTransform[i].position;
            newTransform[i].rotation = modelTransform[i].rotation;
            newTransform[i].localScale = modelTransform[i].localScale;

            // If several names contain Hips or hips, the last one in hierarchy order is returned.
            if (newTransform[i].name.Contains("Hips") || newTransform[i].name.Contains("hips"))
            {
                hips = newTransform[i];
            }
        }

        gameObject.SetActive(false);
        return hips;
    }


    public void ExplosionLoad(Vector3 explosionPosition, float explosionForce)
    {
        Load();

        Rigidbody[] rgbodies = newModel.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rgbody in rgbodies)
        {
            rgbody.AddExplosionForce(explosionForce, explosionPosition, 100f);
        }
    }

    public void PunchLoad(Vector3 explosionPosition, float explosionForce)
    {
        Transform hips = Load();
        if (hips != null)
        {
            Rigidbody rgbody = hips.GetComponent<Rigidbody>();
            if (rgbody != null)
            {
                // Only the hips get a velocity, pointing away from the hit: hips at (0,1,0), point
                // (0,1,-2) and force 5 give (0,0,5).
                rgbody.velocity = (hips.position - explosionPosition).normalized * explosionForce;
            }
        }
    }
}
