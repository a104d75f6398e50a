using UnityEngine;

public class GlowPlaneOrient : MonoBehaviour {
	public Camera m_Camera;
	
	
	// the script finds the mian camera itself, if none is assigned.
	void Start ()
	{
		if (!m_Camera)
			m_Camera = Camera.main;
	}
	
	
	void Update ()
	{
		// Facing opposite the camera's forward keeps the plane turned toward the viewer.
		transform.rotation = Quaternion.LookRotation (-m_Camera.transform.forward, m_Camera.transform.up);
		// Needs a child at index 0 with a Renderer. Its alpha grows with the squared distance to
		// the camera, reaching 1 at 100 units.
		Renderer glow = transform.GetChild(0).GetComponent<Renderer> ();
		float sqrDist = (m_Camera.transform.position - transform.position).sqrMagnitude;
		glow.material.color = new Color (0f, 0f, 0f, sqrDist*0.0001f);
	
	}
}
