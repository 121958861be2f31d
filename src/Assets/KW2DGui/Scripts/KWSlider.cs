/*
 * A horizontal slider that maps an integer range onto a handle offset along the slider axis, which
 * may be rotated and scaled. handleOffsetX is the shared state. curValue and ContainerScale set it
 * from the value, while dragging in Update sets it from the pointer and derives the value from it.
 * A drag must start inside a touch rect around the handle. After that, mobile platforms track the
 * finger id until it ends, and other platforms keep the drag while the left button is held.
 */
using UnityEngine;

public class KWSlider : KWWidget
{
	Texture m_sliderImage, m_handleImage;
	float m_sliderLength;
	
	int m_minValue, m_maxValue, m_midValue, m_curValue;
	Vector2 m_touchSize;
	int m_fingerId;
	Rect handleRect;

	public KWSlider (int minValue, int maxValue, float sliderLength, Texture handleImage, Vector2 touchSize, Texture sliderImage = null)
		: base(Vector2.zero, null, null, null)
	{
		m_sliderImage = sliderImage;
		m_handleImage = handleImage;
		
		m_minValue = minValue;
		m_maxValue = maxValue;
		// The integer midpoint centers the value-to-offset formula. Range 0..10 places value 0 at
		// minus half the length, but 0..9 places it at −4/9 of the length.
		m_midValue = (m_minValue + m_maxValue) / 2;
		
		m_sliderLength = sliderLength;
		
		m_touchSize = touchSize;
		
		curValue = m_minValue;
		handleOffsetX = m_sliderLength * m_worldScaleX * (m_curValue - m_midValue) / (m_maxValue - m_minValue);
	}
	
	public int curValue 
	{
		get { return m_curValue; }
		set {
			
			// Values outside min..max are clamped before the handle is repositioned.
			m_curValue = Mathf.Clamp(value, m_minValue, m_maxValue);
			handleOffsetX = m_sliderLength * m_worldScaleX * (m_curValue - m_midValue) / (m_maxValue - m_minValue);
		}
	}
	
		/// <summary>
		/// The handle's displacement from the slider center along its axis, in world pixels that
		/// already include m_worldScaleX.
		/// </summary>
		float handleOffsetX;
	
	public override void Draw ()
	{
		if (!visible)
			return;

		if (m_worldRotation != 0) {
			GUIUtility.RotateAroundPivot(m_worldRotation, m_worldPosition);
		}
				
		// One Rect is reused for the track and then the handle, each centered on the widget
		// position.
		Rect sliderRect = new Rect();
		if (m_sliderImage != null) {
			sliderRect.width = m_sliderImage.width * m_worldScaleX;
			sliderRect.height = m_sliderImage.height * m_worldScaleY;
			sliderRect.x = m_worldPosition.x - sliderRect.width / 2;
			sliderRect.y = m_worldPosition.y - sliderRect.height / 2;
			GUI.DrawTexture(sliderRect, m_sliderImage);
		}
		
		sliderRect.width = m_worldScaleX * m_handleImage.width;
		sliderRect.height = m_worldScaleY * m_handleImage.height;
		sliderRect.x = (m_worldPosition.x + handleOffsetX) - sliderRect.width / 2;
		sliderRect.y = m_worldPosition.y - sliderRect.height / 2;
		GUI.DrawTexture(sliderRect, m_handleImage);
		
		if (m_worldRotation != 0) {
			GUIUtility.RotateAroundPivot(-m_worldRotation, m_worldPosition);
		}
	}

	public override bool Update(bool widgetTouched)
	{
		if (!visible)
			return false;
		if (widgetTouched && !multitouchable)
			return false;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android) {
			if(m_touched) {
	    		if (Input.touchCount > 0) {
		    		foreach(Touch touch in Input.touches) {
		    			if (touch.fingerId == m_fingerId) {
		    				if (touch.phase == TouchPhase.Moved) {
					    		Vector2 touchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
					    		
					    		Vector2 dp = touchPos - m_worldPosition;
					    		float mag = dp.magnitude;
					    		// Subtracting the widget rotation from the pointer's angle makes
					    		// the cosine below give the pointer's component along the rotated
					    		// track.
					    		float angle = Mathf.Atan2(dp.y, dp.x) - m_worldRotation * Mathf.Deg2Rad;
					    		
					    		float sliderHalfLength = m_worldScaleX * m_sliderLength / 2;
					    		handleOffsetX = mag * Mathf.Cos(angle);
					    		handleOffsetX = Mathf.Clamp(handleOffsetX, -sliderHalfLength, sliderHalfLength);
					    		
					    		// The track is split into max − min + 1 equal bins. For range 0..4
					    		// on a 100-pixel track, offset −10 becomes 40 from the left end,
					    		// and 0 + (int)(5 × 40 / 100) = 2. The far end yields max + 1,
					    		// hence the clamp.
					    		int val = m_minValue + (int)((m_maxValue - m_minValue + 1) * (handleOffsetX + sliderHalfLength) / (m_worldScaleX * m_sliderLength));
					    		val = Mathf.Clamp(val, m_minValue, m_maxValue);
					    		// The action fires only when the integer value actually changes,
					    		// not on every move.
					    		if (m_curValue != val) {
						    		m_curValue = val;
						    		if (action != null) action(this);
					    		}
		    				} else
		    				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
		    					m_touched = false;
		    				}
		    			}
		    		}
		    	}
			} else {
				if (Input.touchCount > 0) {
					// The grab area is m_touchSize, scaled and centered on the current handle, so
					// touching the bare track does not start a drag.
					Rect handleRect = new Rect();
					handleRect.width = m_worldScaleX * m_touchSize.x;
					handleRect.height = m_worldScaleY * m_touchSize.y;
					handleRect.x = (m_worldPosition.x + handleOffsetX) - handleRect.width / 2;
					handleRect.y = m_worldPosition.y - handleRect.height / 2;
				
					foreach(Touch touch in Input.touches) {
			    		Vector2 touchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
			    		if (touch.phase == TouchPhase.Began && TouchPointInRect(touchPos, handleRect)) {
    						m_touched = true;
    						m_fingerId = touch.fingerId;
    						break;
			    		}
			    	}
				}
			}
		} else 
		if (m_touched) {			
			// The drag lasts while the left button is held and ends when it is released.
			if (Input.GetMouseButton(0)) {
				
				Vector2 touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				
				Vector2 dp = touchPos - m_worldPosition;
				float mag = dp.magnitude;
				float angle = Mathf.Atan2(dp.y, dp.x) - m_worldRotation * Mathf.Deg2Rad;
				
				float sliderHalfLength = m_worldScaleX * m_sliderLength / 2;
				handleOffsetX = mag * Mathf.Cos(angle);
				handleOffsetX = Mathf.Clamp(handleOffsetX, -sliderHalfLength, sliderHalfLength);
				
				int val = m_minValue + (int)((m_maxValue - m_minValue + 1) * (handleOffsetX + sliderHalfLength) / (m_worldScaleX * m_sliderLength));
				val = Mathf.Clamp(val, m_minValue, m_maxValue);
				if (m_curValue != val) {
					m_curValue = val;
					if (action != null) action(this);
				}
			} else {
				m_touched = false;
			}
		} else {
			if (Input.GetMouseButtonDown(0)) {

				Rect handleRect = new Rect();
				handleRect.width = m_worldScaleX * m_touchSize.x;
				handleRect.height = m_worldScaleY * m_touchSize.y;
				handleRect.x = (m_worldPosition.x + handleOffsetX) - handleRect.width / 2;
				handleRect.y = m_worldPosition.y - handleRect.height / 2;
				
				Vector2 touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				if (TouchPointInRect(touchPos, handleRect)) {
					m_touched = true;
				}
			}
		}
		return m_touched;
	}
	
	/// <summary>
	/// Rotates the point about the widget position by minus the widget rotation, so an axis-aligned
	/// rect built in the slider's unrotated frame can be tested against a rotated slider.
	/// </summary>
	public bool TouchPointInRect(Vector2 point, Rect rect)
	{
		Vector2 dp = point - m_worldPosition;
		
		float mag = dp.magnitude;
		float angle = Mathf.Atan2(dp.y, dp.x) - Mathf.Deg2Rad * m_worldRotation;
		
		dp.x = mag * Mathf.Cos(angle);
		dp.y = mag * Mathf.Sin(angle);
		
		Vector2 relativePoint = m_worldPosition + dp;
		return rect.Contains(relativePoint);
	}
	
	/// <summary>
	/// Rescaling changes m_worldScaleX, so the offset is recomputed from the value to keep the
	/// handle at the same relative spot on the track.
	/// </summary>
	public override void ContainerScale (float scaleX, float scaleY, Vector2 worldPosition)
	{
		base.ContainerScale (scaleX, scaleY, worldPosition);
		handleOffsetX = m_sliderLength * m_worldScaleX * (m_curValue - m_midValue) / (m_maxValue - m_minValue);
	}	
}
