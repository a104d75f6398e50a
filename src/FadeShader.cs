using UnityEngine;

/// <summary>
/// Fades a force field's material alpha: setAlpha flashes it (a bullet hit), then it returns to
/// the original alpha at fadeSpeed per second; setOrigAlpha changes the alpha it returns to.
/// </summary>
public class FadeShader : MonoBehaviour {
	public float fadeSpeed = 1f;

	private Material mat;
	private float origAlpha = 1f;

	void Awake() {
		if (GetComponent<Renderer>() != null) {
			mat = GetComponent<Renderer>().material;
		}
		if (mat != null) {
			origAlpha = mat.color.a;
		}
	}

	public void setAlpha(float alpha) {
		if (mat == null) return;
		Color c = mat.color;
		c.a = alpha;
		mat.color = c;
	}

	public void setOrigAlpha(float alpha) {
		origAlpha = alpha;
		setAlpha(alpha);
	}

	void Update() {
		if (mat == null) return;
		float a = mat.color.a;
		if (a != origAlpha) {
			setAlpha(Mathf.MoveTowards(a, origAlpha, fadeSpeed * Time.deltaTime));
		}
	}
}
