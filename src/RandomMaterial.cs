/*
 * Assigns a random material from the array at startup; integer Random.Range excludes the maximum,
 * so every index can be chosen.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour {
    public Material[] materials;

    private void Start () {
        int i = Random.Range(0, materials.Length);
        renderer.material = materials[i];
        Destroy(this);
    }
}
