/*
 * Fades the renderer's material from color to fully transparent over fadeOutTime seconds, then
 * hides the renderer; trigger restarts the fade.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
	public Color32 color = Color.white;
	public float fadeOutTime = 1f;
	
	private float fadeTime;

	public void trigger ()
	{
		fadeTime = 0f;
		renderer.enabled = true;
	}
	
	void Start () {
		trigger();
	}
	
	void Update () {
		if (fadeTime >= 1)
			renderer.enabled = false; // deactivate renderer to improve performance
		else
		{
			Color32 endColor = new Color32(color.r, color.g, color.b, 0);
			renderer.material.color = Color32.Lerp(color, endColor, fadeTime);
			// With fadeOutTime 2, each frame adds half its delta, so fadeTime reaches 1 after two
			// seconds.
			fadeTime += Time.deltaTime/fadeOutTime;
		}
	}
}
