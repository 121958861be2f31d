using UnityEngine;

/// class KWButton
public class KWButton:KWWidget
{
	/// <summary>
	/// The finger that pressed this button; it is only meaningful while m_touched is true.
	/// </summary>
	private int m_fingerId;
	private bool m_pressTrigger;
	
	
	/// constructor 1 : full images
	/// 
	/// param: normalImage, touchImage, disableImage
	public KWButton(Texture normalImage, Texture touchImage, Texture disableImage):
	base(normalImage, touchImage, disableImage)
	{
	}
	
	
	/// constructor 2: only two states(normal and touched)
	/// 
	/// params: normalImage, touchImage
	public KWButton(Texture normalImage, Texture touchImage):
	base(normalImage, touchImage, null)
	{
	}
	
	
	/// constructor 3: with self defined size
	/// 
	/// params: size, normalImage, touchImage, disableImage
	public KWButton(Vector2 touchSize, 
		Texture normalImage, Texture touchImage, Texture disableImage)
		:	base(touchSize, normalImage, touchImage, disableImage)
	{
	}
	
	
	/// constructor 4: with self defined size
	/// 
	/// params: size, normalImage, touchImage
	public KWButton(Vector2 touchSize, Texture normalImage, Texture touchImage)
		: base(touchSize, normalImage, touchImage, null)
	{
	}
	
	
	/// set pressTrigger
	/// 
	/// if the property is set to true, the onTouch action are 
	/// triggered when the finger is pressed down(phrase == Began)
	/// otherwise the onTouch action will be triggered when the 
	/// finger is up(phrase == ended)
	public bool pressTrigger
	{
		get { return m_pressTrigger;}
		set { m_pressTrigger = value;}
	}
	
	
	/// Update
	public override bool Update(bool widgetTouched)
	{
		if(!enable) return false;
		
		// A button already holding a finger skips this check, so it still sees its own release
		// after another widget took a touch.
		if(!this.m_touched)
		{
			// another widget already took the touch
			if ((widgetTouched && !multitouchable)) return false;
		}
		if (this.m_touched)
		{
			if (KWGui2D.touchCount > 0)
			{
				foreach (KWTouch touch in KWGui2D.touches)
				{
					if (touch.fingerId == this.m_fingerId)
					{
						if (touch.phase == TouchPhase.Ended)
						{
							this.m_touched = false;
							
							if (!m_pressTrigger)
							{
								// The action runs only if the finger lifts inside the rect;
								// dragging out first drops the press.
								if (this.TouchPointInRect(touch.position))
								{
									if (this.action != null)
									{
										action.Invoke(this);
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			if (KWGui2D.touchCount > 0)
			{
				foreach (KWTouch touch in KWGui2D.touches)
				{
					if (touch.phase == TouchPhase.Began && this.TouchPointInRect(touch.position))
					{
						// Press-trigger buttons fire at once and never set m_touched, so they
						// never claim the touch.
						if (this.m_pressTrigger)
						{
							if (this.action != null)	
							{
								action.Invoke(this);
							}
						}
						else
						{
							this.m_touched = true;
							this.m_fingerId = touch.fingerId;
						}
						// Only the first new touch inside the rect is taken this frame.
						break;
					}
				}
			}
		}
		
		// Returning true tells later widgets this touch is taken; a multitouchable button never
		// claims it.
		return ((this.m_touched) && (!this.multitouchable));
	}
}
