/*
 * Integer slider driven by touch. A touch's local x is turned into a value, SetValue clamps the
 * value, moves the target position, updates the label and raises onValueUpdated, and Update
 * animates the knob toward the target.
 */
using UnityEngine;

public class UISlider : UIContainer, UIEventListener 
{
	public UIElement slider;
	public UIText label;

	public float animationSpeed = 1280;

	public Vector2 size;
	public float length;
	public int minValue;
	public int maxValue;

	public bool dotFormat;
	
	bool isDisabled;
	bool isFocused;

	Vector3 center;
	Rect rect;

	Vector3 sliderPosition;

	public event System.Action<UISlider, int, bool> onValueUpdated;

	// Starts below any value, so the first SetValue always places the knob and sets the label.
	public int currentValue { get; private set; } = int.MinValue;
	
	/// <summary>
	/// The touch area is a size-sized rectangle centred on the slider's position.
	/// </summary>
	Rect bound { get {
			var center = position;
			return new Rect(center.x-size.x/2, center.y-size.y/2, size.x, size.y);
		}
	}

	public bool disable { get { return isDisabled; }  set { isDisabled = value; } }
	
	void Update()
	{
		if(show)
		{
			if(slider.localPosition != sliderPosition)
			{
				// The lerp fraction is frame time divided by the time left at animationSpeed units
				// per second, so the knob moves at about that speed and Lerp's clamp snaps it onto
				// the target on the last frame.
				var timeLeft =  Vector3.Distance(slider.localPosition, sliderPosition) / animationSpeed;
				slider.localPosition = Vector3.Lerp(slider.localPosition, sliderPosition, Time.deltaTime/timeLeft);
			}
		}
	}

	void OnDrawGizmos()
	{
		if(show)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(position, new Vector3(size.x, size.y, 0));
		}
	}

	public void SetValue(int value, bool animate = true)
	{
		// Nothing happens unless the clamped value differs from the current one, so repeating a
		// value raises no event and leaves the label unchanged.
		if(currentValue != Mathf.Clamp(value, minValue, maxValue))
		{
			currentValue = Mathf.Clamp(value, minValue, maxValue);

			
			int diff = maxValue-minValue;
			float step = diff>0?length / diff:0;
			int point = currentValue - minValue;
			
			// The track runs from -length/2 to +length/2. With length 200, range 0..10 and value
			// 3, the step is 20 and the position is -100 + 60 = -40.
			sliderPosition = Vector3.left * length/2 + Vector3.right * step * point;
			if(!animate)
			{
				slider.localPosition = sliderPosition;
			}
			
			if(dotFormat)
			{
				// With dotFormat on, 37 is shown as "3.7".
				int round = currentValue/10;
				int @decimal = currentValue - round * 10;
				label.text = string.Format("{0}.{1}", round, @decimal);
			}
			else
			{
				label.text = currentValue.ToString();
			}
			
			if(onValueUpdated != null) onValueUpdated(this, currentValue, animate);
		}
	}
	
	
	public int order { get { return depth; } }
	public bool Contains(Ray ray)
	{
		// A disabled or hidden slider never takes touches.
		return !isDisabled && show && bound.Contains(ray.origin);
	}

	public bool SetEvent(UITouch touch)
	{
		Vector3 localPoint = Vector3.zero;
		switch(touch.phase)
		{
		case TouchPhase.Began:
			localPoint = uiTransform.InverseTransformPoint(touch.ray.origin);
			// The local x is shifted by half the length and divided by the step. With length 200
			// and range 0..10, x = -40 gives (−40 + 100) / 20 = 3.
			SetValue(Mathf.RoundToInt((localPoint.x+(Vector3.right * length/2).x) / (length / Mathf.Max(maxValue-minValue, 1)))+minValue);
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			localPoint = uiTransform.InverseTransformPoint(touch.ray.origin);
			SetValue(Mathf.RoundToInt((localPoint.x+(Vector3.right * length/2).x) / (length / Mathf.Max(maxValue-minValue, 1)))+minValue);
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			break;
		}
		
		return true;
	}
}
