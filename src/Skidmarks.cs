/*
 * Builds one mesh of skid-mark quads for a car's wheel. AddSkidMark writes a section into a fixed
 * ring of maxMarks slots, links it to the index the caller passes back and returns the new index,
 * so repeated calls chain into a strip; -1 starts a new strip. LateUpdate rebuilds the whole mesh
 * only in frames after a mark was added. Each quad joins a section to its previous one while that
 * previous section has not been overwritten. The mesh lives on a separate unparented GameObject
 * created in Awake.
 */
using UnityEngine;

public class Skidmarks : MonoBehaviour {
    /// <summary>
    /// numMarks counts every mark ever added and is never wrapped; a mark's slot is numMarks %
    /// maxMarks.
    /// </summary>
    int indexShift, numMarks;
    public int maxMarks = 64;
    public float skidmarkWidth = 1f, groundOffset = 0.02f, minDistance = 1f, addVelocityPos = 0.05f;
    Mesh mesh;
    GameObject meshObj;
    int cframe;
    public bool isMudWater;
    public Material mat;
    markSection[] skidmarks;
    bool updated;
    Transform tf;
    Vector3 prevPos;
    mgCar car;

    void Awake() {
        tf = transform;
        car = tf.root.GetComponent<mgCar>();
        // Unparented, so vertex positions given in world coordinates stay put as the car moves.
        meshObj = new GameObject(transform.root.name + "Skid");
        meshObj.AddComponent<MeshFilter>();
        meshObj.AddComponent<MeshRenderer>();
        mesh = meshObj.GetComponent<MeshFilter>().mesh;
        meshObj.GetComponent<Renderer>().material = mat;
        // maxMarks is read only here; changing it later does not resize the ring.
        skidmarks = new markSection[maxMarks];
        for (int i = 0; i < maxMarks; i++) {
            skidmarks[i] = new markSection();
        }
    }

    public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex) {
        // On mud or water the mark lies flat to the car's up instead of the hit normal.
        if (isMudWater) {
            normal = tf.root.up;
        }

        // Intensity is capped at 1; a negative value adds nothing and returns -1, which the caller
        // treats as the start of a new strip.
        if (intensity > 1) {
            intensity = 1;
        }
        else if (intensity < 0) {
            return -1;
        }

        // E.g. width 1 with intensity 0.5 gives 1 + 0.4 = 1.4.
        float width = skidmarkWidth + intensity * 0.8f;

        markSection curr = skidmarks[numMarks % maxMarks];
        // Lifted by groundOffset along the normal to avoid z-fighting and pushed ahead by
        // velocity: 20 m/s × 0.05 puts it 1 unit forward.
        curr.pos = pos + normal * groundOffset + car.rb.velocity * addVelocityPos;
        curr.normal = normal;
        curr.intensity = intensity;
        curr.lastIndex = lastIndex;

        // The first mark of a strip gets no edge points until the next mark arrives.
        if (lastIndex != -1) {
            markSection last = skidmarks[lastIndex % maxMarks];

            Vector3 curveVec = curr.pos - last.pos;
            // The cross of the travel direction and the normal points sideways; the edges sit half
            // the width to each side.
            Vector3 expandDir = Vector3.Cross(curveVec, normal).normalized;

            curr.posl = curr.pos + expandDir * width * 0.5f;
            curr.posr = curr.pos - expandDir * width * 0.5f;
            curr.tangent = new Vector4(expandDir.x, expandDir.y, expandDir.z, 1f);

            // The strip's first mark borrows the second mark's direction and width so the first
            // quad gets a proper starting edge.
            if (last.lastIndex == -1) { // if this is the beginning (the last index doesn't exist yet, because this is a new one)
                last.tangent = curr.tangent;
                last.posl = last.pos + expandDir * width * 0.5f;
                last.posr = last.pos - expandDir * width * 0.5f;
            }
        }

        numMarks++;
        updated = true;

        // This un-wrapped index is what the caller passes back as lastIndex.
        return numMarks - 1; // return current mark's index
    }

    void LateUpdate() {
        if (!updated) return;
        updated = false;

        mesh.Clear();

        // Count full marks (not the first ones)
        int fullMarks = 0;
        for (int i = 0; i < numMarks && i < maxMarks; i++) {
            // Keeps only links whose previous mark is still in the ring: with maxMarks 64 and
            // numMarks 100, lastIndex must exceed 36.
            if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks) {
                fullMarks++;
            }
        }

        // Initialize mesh buffers
        Vector3[] verts = new Vector3[maxMarks * 4];
        Vector3[] normals = new Vector3[maxMarks * 4];
        Vector4[] tangents = new Vector4[maxMarks * 4];
        Color[] colors = new Color[maxMarks * 4];
        Vector2[] uv = new Vector2[maxMarks * 4];
        int[] tris = new int[maxMarks * 6];

        // Generate vertices
        fullMarks = 0;
        for (int i = 0; i < numMarks && i < maxMarks; i++) {
            if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks) {
                markSection curr = skidmarks[i];
                markSection last = skidmarks[curr.lastIndex % maxMarks];

                // Quad layout: 0 last left, 1 last right, 2 current left, 3 current right.
                verts[fullMarks * 4 + 0] = last.posl;
                verts[fullMarks * 4 + 1] = last.posr;
                verts[fullMarks * 4 + 2] = curr.posl;
                verts[fullMarks * 4 + 3] = curr.posr;

                normals[fullMarks * 4 + 0] = last.normal;
                normals[fullMarks * 4 + 1] = last.normal;
                normals[fullMarks * 4 + 2] = curr.normal;
                normals[fullMarks * 4 + 3] = curr.normal;

                tangents[fullMarks * 4 + 0] = last.tangent;
                tangents[fullMarks * 4 + 1] = last.tangent;
                tangents[fullMarks * 4 + 2] = curr.tangent;
                tangents[fullMarks * 4 + 3] = curr.tangent;

                uv[fullMarks * 4 + 0] = new Vector2(0, 0);
                uv[fullMarks * 4 + 1] = new Vector2(1, 0);
                uv[fullMarks * 4 + 2] = new Vector2(0, 1);
                uv[fullMarks * 4 + 3] = new Vector2(1, 1);

                // The indices are written out of order so the two triangles are (0,2,1) and
                // (2,3,1), which sets their winding.
                tris[fullMarks * 6 + 0] = fullMarks * 4 + 0;
                tris[fullMarks * 6 + 2] = fullMarks * 4 + 1;
                tris[fullMarks * 6 + 1] = fullMarks * 4 + 2;
                tris[fullMarks * 6 + 3] = fullMarks * 4 + 2;
                tris[fullMarks * 6 + 5] = fullMarks * 4 + 1;
                tris[fullMarks * 6 + 4] = fullMarks * 4 + 3;

                fullMarks++;
            }
        }

        // Vertices are set before triangles because Unity checks triangle indices against the
        // current vertex count; the earlier Clear keeps the old triangles from failing that check.
        mesh.vertices = verts;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.triangles = tris;
        mesh.colors = colors;
        mesh.uv = uv;
    }
}
