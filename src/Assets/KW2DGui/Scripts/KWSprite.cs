/*
 * Draws one texture over the widget's world rect with its alpha and rotation, then restores them;
 * SetImage swaps the texture drawn next time.
 */
using UnityEngine;

public class KWSprite : KWWidget
{
	public KWSprite (Texture image)
		: base(image, null, null) {}
		
	public void SetImage (Texture image)
	{
		m_normalImage = image;
	}
	
	public override void Draw ()
	{
		// GUI.color is saved so the alpha tint applies only to this sprite.
		Color c = GUI.color;
		GUI.color = new Color(1, 1, 1, m_alpha);
		
		if (m_worldRotation != 0) {
    		GUIUtility.RotateAroundPivot(m_worldRotation, this.m_worldPosition);
    	}
    	
		if (m_normalImage != null) GUI.DrawTexture(m_worldRect, m_normalImage);
		
		if (m_worldRotation != 0) {
    		GUIUtility.RotateAroundPivot(-m_worldRotation, this.m_worldPosition);
    	}
    	
		GUI.color = c;
	}
}
