// Stand-in for iTween: the two tweens the game calls, done frame by frame by a component on the object;
// a new tween of the same kind there replaces the one running.
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool rotate;
	Vector3 from, to;
	float time, elapsed;

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Run(target, false, scale, time);
	}

	/// <summary>
	/// amount is in whole turns.
	/// </summary>
	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		Run(target, true, amount * 360, time);
	}

	static void Run(GameObject target, bool rotate, Vector3 to, float time)
	{
		iTween tween = System.Array.Find(target.GetComponents<iTween>(), t => t.rotate == rotate);
		if(tween == null)
			tween = target.AddComponent<iTween>();
		tween.rotate = rotate;
		tween.from = target.transform.localScale;
		tween.to = to;
		tween.time = time;
		tween.elapsed = 0;
	}

	void Update()
	{
		if(elapsed >= time)
			return;
		float step = Mathf.Min(Time.deltaTime, time - elapsed);
		elapsed += step;
		if(rotate)
			transform.Rotate(to.x * step / time, to.y * step / time, to.z * step / time);
		else
			transform.localScale = from + (to - from) * (elapsed / time);
	}
}
