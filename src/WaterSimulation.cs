/*
 * Builds a strip-shaped water mesh from accuracy columns, each with a top and a bottom vertex, and
 * moves the top row in a sine wave every frame. Start builds the vertices, UVs and triangles once.
 * Update then changes only the top vertices' heights and hands the array back to the mesh.
 */
using UnityEngine;

public class WaterSimulation : MonoBehaviour
{
    public float water_width;
    public float water_height;
    public float wave_height;
    public float wave_speed;
    public float wave_frequency;

    private int accuracy = 200;
    private Mesh mesh;
    private Vector3[] verts;
    private Vector2[] uvs;
    private int[] tris;

    void Start()
    {
        ConstructMesh();
    }

    private void ConstructMesh()
    {
        // Indices 0 to accuracy - 1 hold the top row; the same columns shifted by accuracy hold
        // the bottom row.
        verts = new Vector3[accuracy * 2];
        uvs = new Vector2[accuracy * 2];
        tris = new int[(accuracy - 1) * 2 * 6];
        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;

        // With water_width 10, the columns are 10 / 199 units apart, and the last one lands
        // exactly at 10.
        var step = water_width / (accuracy - 1);

        for (int i = 0; i < accuracy; i++)
        {
            verts[i] = new Vector3(i * step, water_height, 0);
            verts[i + accuracy] = new Vector3(i * step, 0, 0);
            var uv_x = i * step / water_width;
            uvs[i] = new Vector2(uv_x, 1);
            uvs[i + accuracy] = new Vector2(uv_x, 0);
        }
        int t = 0;
        for (int i = 0; i < accuracy - 1; i++)
        {
            // Each neighboring pair of columns forms a quad from two triangles that share the edge
            // from i + 1 to i + accuracy.
            tris[t] = i;
            tris[t + 1] = i + 1;
            tris[t + 2] = i + accuracy;
            tris[t + 3] = i + accuracy;
            tris[t + 4] = i + 1;
            tris[t + 5] = i + accuracy + 1;
            t += 6;
        }
        mesh.name = "Water2D_Plane_Mesh";
        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = tris;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        GetComponent<MeshFilter>().mesh = mesh;
    }

    private void UpdateWaves()
    {
        var wave_y = 0f;
        for (int i = 0; i < accuracy; i++)
        {
            // Neighboring columns differ in phase by wave_frequency; the top moves between
            // water_height - wave_height and water_height + wave_height.
            wave_y = wave_height * Mathf.Sin(Time.time * wave_speed + i * wave_frequency);
            verts[i].y = water_height + wave_y;
        }
        // Only the vertices are reassigned; bounds and normals keep the values computed at build
        // time.
        mesh.vertices = verts;
    }

    void Update()
    {
        UpdateWaves();
    }
}
