/*
 * A radio button that becomes checked on a tap or mouse click inside its rect, then notifies its
 * group and its action. The checked state is the inherited m_touched flag. Update only ever sets
 * it; clearing it is left to Uncheck.
 */
using UnityEngine;

public class KWRadioButton : KWWidget
{
	public KWRadioButtonGroup rbGroup;
	
	public KWRadioButton (Texture uncheckedImage, Texture checkedImage)
		: base(new Vector2(uncheckedImage.width, uncheckedImage.height), uncheckedImage, checkedImage, null) {}
		
	public KWRadioButton (Vector2 touchSize, Texture uncheckedImage, Texture checkedImage)
		: base(touchSize, uncheckedImage, checkedImage, null) {}
		
	public KWRadioButton (Texture uncheckedImage, Texture checkedImage, Texture disableImage)
		: base(new Vector2(uncheckedImage.width, uncheckedImage.height), uncheckedImage, checkedImage, disableImage) {}
		
	public KWRadioButton (Vector2 touchSize, Texture uncheckedImage, Texture checkedImage, Texture disableImage)
		: base(touchSize, uncheckedImage, checkedImage, disableImage) {}
	
	public bool isChecked {
		get { return m_touched; }
	}
	
	public override bool Update (bool widgetTouched)
	{
		if (! enable) return false;
		if (widgetTouched && ! multitouchable) return false;
		
		bool updated = false;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.Android) {
			// An already checked button ignores input, so repeated taps fire the group and the
			// action only once.
			if (! m_touched && Input.touchCount > 0) {
				foreach(Touch touch in Input.touches) {
		    		// Touch coordinates have their origin at the bottom, so y is flipped into GUI
		    		// coordinates, where the origin is at the top.
		    		Vector2 touchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
		    		if (touch.phase == TouchPhase.Began && TouchPointInRect(touchPos)) {
		    			updated = true;
		    			m_touched = true;
						if (rbGroup != null) rbGroup.RadioButtonTouched(this);
						if (action != null) action(this);
						break;
		    		}
		    	}
			}
		} else {
			if (Input.GetMouseButtonDown(0)) {
				Vector2 touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
				if (! m_touched && TouchPointInRect(touchPos)) {
	    			updated = true;
	    			m_touched = true;
					if (rbGroup != null) rbGroup.RadioButtonTouched(this);
					if (action != null) action(this);
	    		}
			}
		}
		
		return updated;
	}
	
	/// <summary>
	/// Notifies the group like a tap does, but does not fire the action.
	/// </summary>
	public void Check ()
	{
		m_touched = true;
		if (rbGroup != null) rbGroup.RadioButtonTouched(this);
	}
	
	public void Uncheck ()
	{
		m_touched = false;
	}
}
