/*
 * Scrolls the renderer's main and bump-map textures along V at a steady speed and gives its shared
 * material a reflection cubemap; scrolling pauses while off screen.
 */
using UnityEngine;

[System.Serializable]
public class WaterMover : MonoBehaviour
{
    public float scrollSpeed = 0.25f;
    public Cubemap reflection;

    private Material mat;

    void Start()
    {
        if (!GetComponent<Renderer>())
            Destroy(this);

        mat = GetComponent<Renderer>().sharedMaterial;
        mat.SetTexture("_Cube", reflection);
    }

    void Update()
    {
        // At speed 0.25, four seconds give offset 1, one full texture repeat.
        float offset = Time.time * scrollSpeed;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.0f, -offset);
        GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(0.0f, -offset));
    }

    void OnBecameInvisible()
    {
        this.enabled = false;
    }

    void OnBecameVisible()
    {
        this.enabled = true;
    }
}
