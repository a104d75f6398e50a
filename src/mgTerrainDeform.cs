/*
 * Raises terrain heights in square patches, four at a time. push scales a world position into
 * heightmap samples and queues it. Every fourth call applies all queued patches to the terrain
 * data and empties the queue. Start must run first, and push does nothing inside the editor.
 */
using UnityEngine;

/// <summary>
/// Position already in heightmap samples, height change in world units, and patch side in samples.
/// </summary>
class TerrainPush 
{
	public Vector3 pos;
	public float force;
	public int area;
	
	public TerrainPush(Vector3 _pos, float _force, int _area) 
	{
		pos = _pos;
		force = _force;
		area = _area;
	}
}

public class mgTerrainDeform : MonoBehaviour 
{
	private Terrain t;
	private TerrainCollider tc;
	private TerrainData td;
	private float lastUpdate;
	
	private Game g;
	private Transform tf;
	
	private GameObject dbSphere;
	
	private float ratio;
	private float maxHeight;
	private float[,] heights;
	private int cPushNum;
	
	private TerrainPush[] pushes;
	
	void Start () 
	{
		g = FindObjectOfType<Game>();
		
		lastUpdate = Time.time;
		tf = transform;
		t = GetComponent<Terrain>();
		tc = t.GetComponent<TerrainCollider>();
		td = tc.terrainData;
		
		maxHeight = td.size.y;
		// Heightmap samples per world unit, applied to raw world positions: resolution 513 over
		// size 1000 gives 0.512, so x=200 maps to sample 102 and x=1000 to the last one, 512.
		ratio = (float)(td.heightmapResolution - 1) / tc.bounds.size.x;
		
		pushes = new TerrainPush[4];
	}
	
	public void push(Vector3 pos, float force, int area) 
	{
		if (Application.isEditor) return;
		
		pos *= ratio;
		
		pushes[cPushNum] = new TerrainPush(pos, force, area);
		
		cPushNum++;
		
		if (cPushNum == pushes.Length) 
		{
			foreach (TerrainPush p in pushes) 
			{
				// GetHeights takes x then y and returns an array indexed [y, x]; world z maps to
				// heightmap y.
				heights = td.GetHeights((int)p.pos.x, (int)p.pos.z, p.area, p.area);
				
				for (int i = 0; i < heights.GetLength(0); i++) 
				{
					for (int j = 0; j < heights.GetLength(1); j++) 
					{
						// Dividing by the terrain height turns world units into the normalized 0–1
						// height: size.y 600 and force 3 add 0.005.
						heights[i, j] += p.force / maxHeight;
					}
				}
				
				td.SetHeights((int)p.pos.x, (int)p.pos.z, heights);
			}
			
			cPushNum = 0;
		}
	}
}
