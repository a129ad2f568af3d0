/*
 * Builds at start a flat strip of two quads stacked in rows, with six vertices and twelve indices,
 * as this object's mesh. Row i spans x from -1+i to 1+i at y = i, so each row shifts right by one.
 * V runs 0..2 across the rows.
 */
using UnityEngine;

public class RopeMesh : MonoBehaviour
{
    public Sprite Spr;

	// Use this for initialization
	void Start ()
    {
        var meshFilter = GetComponent<MeshFilter>();
        var mesh = meshFilter.mesh = new Mesh();

        mesh.Clear();

        var quadCount = 2;

        // Two vertices per row, and one more row than there are quads.
        var vCount = quadCount * 2 + 2;
        var tCount = quadCount * 2 * 3;

        var vs = new Vector3[vCount];
        var ns = new Vector3[vCount];
        var us = new Vector2[vCount];
        var ts = new int[tCount];

        // Each quad joins row i to row i+1 with two triangles of the same winding.
        for(int i = quadCount; i-- > 0; )
        {
            var ii = i * 2;
            var iii = i * 6;

            ts[iii + 0] = ii + 0;
            ts[iii + 1] = ii + 2;
            ts[iii + 2] = ii + 1;
            ts[iii + 3] = ii + 2;
            ts[iii + 4] = ii + 3;
            ts[iii + 5] = ii + 1;
        }
        for (int i = quadCount + 1; i-- > 0; )
        {
            var ii = i * 2;
            vs[ii + 0] = new Vector3(-1 + i, i, 0);
            vs[ii + 1] = new Vector3( 1 + i, i, 0);
            // Normals face -z.
            ns[ii + 0] = new Vector3( 0, 0, -1);
            ns[ii + 1] = new Vector3( 0, 0, -1);
            us[ii + 0] = new Vector2(0, i);
            us[ii + 1] = new Vector2(1, i);
        }

        mesh.vertices = vs;
        mesh.normals = ns;
        mesh.uv = us;
        mesh.triangles = ts;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
