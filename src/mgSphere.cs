/*
 * Rebuilds this object's mesh as a unit UV sphere. It has one vertex at each pole and 160 rings of
 * 241 vertices, where each ring's last vertex repeats its first position so the texture seam gets
 * u = 1. Normals are the vertex directions. Triangles fan out from each pole and join adjacent
 * rings with two triangles per quad.
 */
using UnityEngine;

public class mgSphere : MonoBehaviour
{
	public void create()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		mesh.Clear();
		float radius = 1f;
		int nbLong = 240;
		int nbLat = 160;
		#region Vertices
		// 241 × 160 ring vertices plus two poles gives 38,562 vertices.
		Vector3[] vertices = new Vector3[(nbLong+1) * nbLat + 2];
		float _pi = Mathf.PI;
		float _2pi = _pi * 2f;
		
		vertices[0] = Vector3.up * radius;
		for (int lat = 0; lat < nbLat; lat++)
		{
			// Ring angles run from π/161 to 160π/161, so no ring lands on a pole.
			float a1 = _pi * (float)(lat + 1) / (nbLat + 1);
			float sin1 = Mathf.Sin(a1);
			float cos1 = Mathf.Cos(a1);
			
			for (int lon = 0; lon <= nbLong; lon++)
			{
				float a2 = _2pi * (float)(lon == nbLong ? 0 : lon) / nbLong;
				float sin2 = Mathf.Sin(a2);
				float cos2 = Mathf.Cos(a2);
				
				// Layout: north pole at 0, ring lat column lon at 1 + lat × 241 + lon, and the
				// south pole last.
				vertices[ lon + lat * (nbLong + 1) + 1] = new Vector3( sin1 * cos2, cos1, sin1 * sin2 ) * radius;
			}
		}
		vertices[vertices.Length - 1] = Vector3.up * -radius;
		#endregion
		
		#region Normales		
		Vector3[] normales = new Vector3[vertices.Length];
		for( int n = 0; n < vertices.Length; n++ )
		normales[n] = vertices[n].normalized;
		#endregion
		
		#region UVs
		Vector2[] uvs = new Vector2[vertices.Length];
		uvs[0] = Vector2.up;
		uvs[uvs.Length-1] = Vector2.zero;
		for (int lat = 0; lat < nbLat; lat++)
			for (int lon = 0; lon <= nbLong; lon++)
				uvs[lon + lat * (nbLong + 1) + 1] = new Vector2( (float)lon / nbLong, 1 - (float)(lat+1) / (nbLat+1) );
		#endregion
		
		#region Triangles
		int nbFaces = vertices.Length;
		int nbTriangles = nbFaces*2;
		int nbIndexes = nbTriangles * 3;
		int[] triangles = new int[ nbIndexes ];
		
		//Top Cap
		int i = 0;
		// Each top triangle joins two neighbouring vertices of the first ring to the north pole.
		for (int lon = 0; lon < nbLong; lon++)
		{
			triangles[i++] = lon+2;
			triangles[i++] = lon+1;
			triangles[i++] = 0;
		}
		
		//Middle
		for (int lat = 0; lat < nbLat - 1; lat++)
		{
			for (int lon = 0; lon < nbLong; lon++)
			{	
				int current = lon + lat * (nbLong + 1) + 1;
				int next = current + nbLong + 1;
				
				triangles[i++] = current;
				triangles[i++] = current + 1;
				triangles[i++] = next + 1;
				
				triangles[i++] = current;
				triangles[i++] = next + 1;
				triangles[i++] = next;
			}
		}
		
		//Bottom Cap
		for (int lon = 0; lon < nbLong; lon++)
		{
			// Walks the last ring backwards from its end (38,560 and 38,559 for lon 0) so these
			// triangles face outward like the top cap.
			triangles[i++] = vertices.Length - 1;
			triangles[i++] = vertices.Length - (lon+2) - 1;
			triangles[i++] = vertices.Length - (lon+1) - 1;
		}
		#endregion

		mesh.vertices = vertices;
		mesh.normals = normales;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		
		mesh.RecalculateBounds();
		mesh.Optimize();
	}
}
