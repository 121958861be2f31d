/*
 * A touch joystick widget. A touch that begins inside the widget's rect fixes the pedestal center
 * where it landed, and later moves of that same finger drag the handle. The handle's offset from
 * the center is clamped to a circle or a rectangle and scaled into the control vector. Update
 * tracks the finger across frames through m_touched and m_fingerId, and Draw paints the pedestal
 * and handle only while that touch is held. Control falls back to zero when the finger ends or is
 * canceled, and on every Update with no held touch.
 */
using UnityEngine;

public class KWJoystick : KWWidget
{
	public JoystickControlArea controlArea;
	public float circleRadius;
	public Vector2 rectSize;
	
	Texture m_pedestalImage, m_handleImage;
	float m_pedestalRadius, m_handleRadius;
	int m_fingerId;
	
	Vector2 m_center, m_touchPos, m_control;
	
	/// <summary>
	/// The widget is centered on clickArea. Each radius is half the image width times imageScale,
	/// so a 128-pixel pedestal at scale 0.5 gives radius 32.
	/// </summary>
	public KWJoystick (Texture pedestalImage, Texture handleImage, float imageScale, Rect clickArea)
		: base(new Vector2(clickArea.width, clickArea.height), null, null, null)
	{
		localPosition = new Vector2(clickArea.x + clickArea.width/2.0F, clickArea.y + clickArea.height/2.0F);
		m_pedestalImage = pedestalImage;
		m_handleImage = handleImage;
		m_pedestalRadius = imageScale * pedestalImage.width / 2.0F;
		m_handleRadius = imageScale * handleImage.width / 2.0F;
	}

	/// <summary>
	/// Circle mode gives a vector of length at most 1. Rect mode divides by the half sizes, so
	/// components reach ±1 at the rectangle's edges.
	/// </summary>
	public Vector2 control
	{
		get { return m_control; }
	}
	
	public override void Draw ()
	{
		if (m_touched) {			
			// Draw Pedestal
			GUI.DrawTexture(
				new Rect(m_center.x-m_pedestalRadius, m_center.y-m_pedestalRadius,
					m_pedestalRadius*2, m_pedestalRadius*2),
				m_pedestalImage);
			// Draw Handle
			GUI.DrawTexture(
				new Rect(m_touchPos.x-m_handleRadius, m_touchPos.y-m_handleRadius,
					m_handleRadius*2, m_handleRadius*2),
				m_handleImage);
		}
	}

	public override bool Update (bool widgetTouched)
	{
		if (! enable || ! visible) return false;
		// Another widget already consumed the touch this frame, so only a multitouchable joystick
		// may react.
		if (widgetTouched && ! multitouchable) return false;		

		if (m_touched) {
			if (KWGui2D.touchCount > 0) {
				foreach (KWTouch touch in KWGui2D.touches) {
					// Only the finger that started the drag moves the handle; other touches are
					// ignored.
					if (touch.fingerId == m_fingerId) {
						if (touch.phase == TouchPhase.Moved) {
							m_touchPos = touch.position;
							
							// The offset is measured from where the touch began, not from the
							// widget position.
							Vector2 dp = m_touchPos - m_center;
							
							if (controlArea == JoystickControlArea.Circle) {
								// With circleRadius 50 and dp (60, 80), the length 100 is cut to
								// 50, giving dp (30, 40) and control (0.6, 0.8).
								if (dp.magnitude > circleRadius) {
									dp.Normalize();
									dp *= circleRadius;
									m_touchPos = m_center + dp;
								}
								
								m_control = dp / circleRadius;
							} else {
								// An offset outside the rectangle is moved along its own direction
								// onto the border. A nearly vertical or horizontal offset (under
								// 0.01) is set on its axis directly instead of dividing by a tiny
								// slope.
								if (Mathf.Abs(dp.x) > rectSize.x/2 || Mathf.Abs(dp.y) > rectSize.y/2) {
									if (Mathf.Abs(dp.x) < 0.01F) {
										if (dp.y > 0) dp.y = rectSize.y / 2;
										else dp.y = - rectSize.y / 2;
									} else 
									if (Mathf.Abs(dp.y) < 0.01F) {
										if (dp.x > 0) dp.x = rectSize.x / 2;
										else dp.x = - rectSize.x / 2;
									} else {
										// With rectSize (100, 60) and dp (80, 60), the slope is
										// 0.75 and y becomes 37.5. That is over 30, so y is 30 and
										// x is 40, giving control (0.8, 1).
										float dydx = dp.y / dp.x;
											
										if (dp.y > 0) dp.y = Mathf.Abs(rectSize.x * dydx / 2);
										else dp.y = - Mathf.Abs(rectSize.x * dydx / 2);
										
										if (dp.y > rectSize.y / 2) {
											dp.y = rectSize.y / 2;
											dp.x = dp.y / dydx;
										} else 
										if (dp.y < - rectSize.y / 2) {
											dp.y = - rectSize.y / 2;
											dp.x = dp.y / dydx;
										} else {
											dp.x = dp.y / dydx;
										}
									}
									
									m_touchPos = m_center + dp;
								}
								
								m_control.x = 2 * dp.x / rectSize.x;
								m_control.y = 2 * dp.y / rectSize.y;
							}
						} else 
						if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
							m_touched = false;
							m_control = Vector2.zero;
						}
					}
				}
			}
		} else {
			if (KWGui2D.touchCount > 0) {
				foreach (KWTouch touch in KWGui2D.touches) {
					
					// m_center follows each touch examined, so the loop leaves it at the starting
					// point of the finger that is picked.
					m_center = touch.position;
					
					if (touch.phase == TouchPhase.Began && TouchPointInRect(m_center)) {
						m_touched = true;
						m_touchPos = m_center;
						m_fingerId = touch.fingerId;
						break;
					}
				}
			}
			m_control = Vector2.zero;
		}
		return m_touched;
	}
	
}
