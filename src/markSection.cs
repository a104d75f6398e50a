using UnityEngine;

/// <summary>
/// One section of a skid mark strip: where it lies, its left and right edges, and the index of the
/// section it continues (-1 for the first of a strip).
/// </summary>
public class markSection {
	public Vector3 pos = Vector3.zero;
	public Vector3 normal = Vector3.zero;
	public Vector3 posl = Vector3.zero;
	public Vector3 posr = Vector3.zero;
	public Vector4 tangent = Vector4.zero;
	public float intensity = 0f;
	public int lastIndex = -1;
}
