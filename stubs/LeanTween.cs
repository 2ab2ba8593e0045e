// Stand-in for LeanTween, the tweening library, which can't be had here: only scale() with the
// "ease", "onComplete" and "onCompleteTarget" options and the two back eases that the menu uses.
// Each tween runs as a MonoBehaviour on a GameObject of its own, as LeanTween's do.
using System.Collections;
using UnityEngine;

public enum LeanTweenType { easeInBack, easeOutBack }

public class LeanTween : MonoBehaviour
{
	const float overshoot = 1.70158f;
	GameObject target;
	Vector3 from, to;
	float time, done;
	Hashtable options;

	public static void scale(GameObject gameObject, Vector3 to, float time, Hashtable options)
	{
		var tween = new GameObject("LeanTween").AddComponent<LeanTween>();
		tween.target = gameObject;
		tween.from = gameObject.transform.localScale;
		tween.to = to;
		tween.time = time;
		tween.options = options;
	}

	void Update()
	{
		done = Mathf.Clamp01(done + Time.deltaTime / time);
		// easeOutBack runs easeInBack backwards: it overshoots the end instead of the start.
		bool easeIn = (LeanTweenType)options["ease"] == LeanTweenType.easeInBack;
		float t = easeIn ? done : 1 - done, eased = t * t * ((overshoot + 1) * t - overshoot);
		target.transform.localScale = from + (to - from) * (easeIn ? eased : 1 - eased);
		if (done < 1)
			return;
		if (options["onComplete"] != null)
			((GameObject)options["onCompleteTarget"]).SendMessage((string)options["onComplete"]);
		Destroy(gameObject);
	}
}
