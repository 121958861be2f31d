/*
 * A two-state toggle widget that reuses the base widget's touched flag as its checked state, with
 * the unchecked and checked images passed in the normal and touched slots. Update flips the state
 * and then runs the action for each touch that begins inside its rectangle on Android or iOS, or
 * for each left mouse press inside it on other platforms. It always returns false, so it never
 * reports holding input to its caller.
 */
using UnityEngine;

/// class KWCheckbox
public class KWCheckbox : KWWidget
{	
	
	/// constructor 1 uncheckImage, checkedImage
	/// 
	/// params: normalImage, checkedImage
	public KWCheckbox(Texture uncheckedImage, Texture checkedImage):
		base(
			new Vector2(checkedImage.width, checkedImage.height),
			uncheckedImage, checkedImage, null)
	{
	}
	
	
	/// constructor 2 uncheckImage, checkedImage and disableImage
	/// 
	/// params: normalImage, checkedImage,  disableImage
	public KWCheckbox(Texture uncheckedImage, Texture checkedImage, 
		Texture disableImage): 
		base(
			new Vector2(checkedImage.width, checkedImage.height), 
			uncheckedImage, checkedImage, disableImage)
	{
	}
	
	
	/// constructor 3 with self defined touchsize
	/// 
	/// params: normalImage, checkedImage.
	public KWCheckbox(Vector2 touchSize,
		Texture uncheckedImage, Texture checkedImage):
		base(touchSize, uncheckedImage, checkedImage, null)
	{
	}
	
	
	/// constructor 4 with self defined touchsize
	/// 
	/// params: touchsize, normalImage, checkedImage, disableImage
	public KWCheckbox(Vector2 touchSize,
		Texture uncheckedImage, Texture checkedImage, Texture disableImage): 
	 	base(touchSize, uncheckedImage, checkedImage, disableImage)
	{	
	}
	
	
	// property isChecked
	public bool isChecked
	{
		// The checked state is stored in m_touched; setting it does not invoke the action.
		get { return this.m_touched;}
		set { this.m_touched = value;}
	}
	
	
	/// Update
	public override bool Update(bool widgetTouched)
	{
		if (!enable) return false;
		
		// Returns before reading any input when another widget already claimed this frame and this
		// one is not multitouchable, so a press consumed elsewhere cannot toggle it.
		if ((widgetTouched && !multitouchable)) return false;
		
		if(Application.platform == RuntimePlatform.Android 
			|| Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
		            // Touch and mouse positions count y from the bottom of the screen; subtracting
		            // from Screen.height gives the top-left origin that the widget's rectangle is
		            // tested in.
		            Vector2 currentPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
					if (touch.phase == TouchPhase.Began && TouchPointInRect(currentPos))
					{
	                	// Each began touch inside the rectangle toggles once, so two fingers
	                	// landing in the same frame leave the state unchanged. The action runs
	                	// after the flip, so it reads the new isChecked.
	                	this.m_touched = !this.m_touched;
						if (this.action != null)	
						{
							action.Invoke(this);
						}
				   }	
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				Vector2 currentPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			    if (TouchPointInRect(currentPos))
			    {
	                this.m_touched = !this.m_touched;
					if (this.action != null)	
					{
						action.Invoke(this);
					}
				}
			}
		}
	
		// Returns false whatever happened, so a toggle never blocks other widgets.
		return false;
	}
}
