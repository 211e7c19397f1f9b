/*
 * Scrolls the main texture of the first material over time. An accumulated value is written into
 * the texture offset's x and/or y, as offsetX and offsetY select.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    public Mesh mesh;
    Vector3[] verts;
    int size;
    Vector2 uv;
    float t;
    private Vector3 v;
    public bool offsetX;
    public bool offsetY;

    public float rate = 0.03f;
    public float speed = 0.9f;
    public float upintensity = .005f; // intensity of upward motion
    public float sideintensity = -.5f; // amount to offset texture
    private Vector3 upMotion;
    private Vector3 orginalPos;

    private Texture waterMat;

    void Start()
    {
        waterMat = renderer.material.mainTexture;
        verts = mesh.vertices;
        size = verts.Length;
        orginalPos = transform.position;
    }

    void Update()
    {
        // t grows by sideintensity per second. At -0.5 it reaches -1 after two seconds, a whole
        // texture width in UV units.
        t += Time.deltaTime * sideintensity;
        if(offsetX)
        {
            uv.x = t;
        }
        if (offsetY)
        {
            uv.y = t;
        }
        renderer.materials[0].SetTextureOffset ("_MainTex", uv);

        upMotion = new Vector3(0, Mathf.Sin(Time.time) * upintensity * speed, 0);
    }
}
