/*
 * Makes a UI element pulse: Beat jumps its x and y scale to Size_, and Animate, run every frame,
 * eases the scale back toward 1.
 */
using UnityEngine;

public class Beater : MonoBehaviour {

	private RectTransform rect_;
	float pulse_ = 1f;
	public float Size_ = 1.5f;
	public float Lerp_ = 0.75f;
	// Use this for initialization
	void Start () {
		rect_ = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		Animate ();
	}

	public void Beat()
	{
		pulse_ = Size_;
		Animate ();
	}

	public void Animate()
	{
		if(rect_ != null)
		{
			if(pulse_ > 1f)
			{
				Vector3 vScale_ = rect_.localScale;
				// Keeps Lerp_ of the excess above 1 on each call. With Size_ 1.5 and Lerp_ 0.75,
				// Beat's own call gives 1.375 and the next frame gives 1.28125, nearing 1 without
				// reaching it.
				pulse_ = Mathf.LerpAngle(1f, pulse_, Lerp_);
				vScale_.x = pulse_;
				vScale_.y = pulse_;
				rect_.localScale = vScale_;
			}
			else if(pulse_ < 1f)
			{
				pulse_ = 1f;
				Vector3 vScale_ = rect_.localScale;
				vScale_.x = pulse_;
				vScale_.y = pulse_;
				rect_.localScale = vScale_;
			}
		}
	}
}
