/*
 * Keeps a pool of totalSkidChunks skid chunks, made on Start, parked far above the scene and put
 * to sleep, then reuses them in turn. Each createSkidChunk call moves, scales and launches the
 * next chunk, wrapping to the first after the last. Start must run first, because it builds the
 * pool.
 */
using UnityEngine;

public class DebriManager : MonoBehaviour {

	public GameObject skidChunkPrefab;
	private GameObject[] skidChunks;
	private int cSkidChunk;
	public bool skidChunksEnabled = true;
	public int totalSkidChunks = 64;

	// Use this for initialization
	void Start () {
		if(!skidChunksEnabled){return;}

		skidChunks = new GameObject[totalSkidChunks];
		for(var i=0; i<skidChunks.Length; i++){
			skidChunks[i] = Instantiate(skidChunkPrefab);
			skidChunks[i].transform.position =  Vector3.up * (i + 9999f);
			skidChunks[i].GetComponent<Rigidbody>().Sleep();
		}
	}
	
	public void createSkidChunk(Vector3 pos, float sc, Vector3 vel){
		if(!skidChunksEnabled){return;}

		if(cSkidChunk >= skidChunks.Length){ cSkidChunk = 0;	}
	
		skidChunks[cSkidChunk].transform.position = pos;
		skidChunks[cSkidChunk].transform.localScale = new Vector3(sc,sc,sc);
		skidChunks[cSkidChunk].GetComponent<Rigidbody>().velocity = vel;
		
		cSkidChunk++;
	}
			
}
