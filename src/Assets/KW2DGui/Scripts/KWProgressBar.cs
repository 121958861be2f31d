/*
 * Draws a progress bar as a background texture filling the widget's world rect, then a bar texture
 * cropped to the current progress fraction. The constructor hands the background to the base class
 * as its normal image and keeps the bar, its offset inside the background and the fill direction.
 * Draw scales offset and bar by the world scale, rotates around the world position, and restores
 * GUI color and rotation afterwards.
 */
using UnityEngine;

public class KWProgressBar : KWWidget
{
	Texture m_barImage;
	Vector2 m_barOffset;
	ProgressBarIndent m_indent;
	float m_progress;
	
	public KWProgressBar (Texture back, Texture bar, Vector2 barOffset, ProgressBarIndent indent)
		: base(Vector2.zero, back, null, null)
	{
		m_barImage = bar;
		m_barOffset = barOffset;
		m_indent = indent;
	}
	
	public float progress {
		get { return m_progress; }
		// Out-of-range values are clamped, so 1.5 is stored as 1 and -0.2 as 0.
		set { m_progress = Mathf.Clamp01(value); }
	}
	
	public override void Draw ()
	{
		if (! visible) return;
		
		Color c = GUI.color;
		GUI.color = new Color(1, 1, 1, m_alpha);
				
		if (m_worldRotation != 0) {
    		GUIUtility.RotateAroundPivot(m_worldRotation, this.m_worldPosition);
    	}
    	
		if (m_normalImage != null) GUI.DrawTexture(m_worldRect, m_normalImage);
		
		Rect progRect;
		// Left and Right shrink the bar's width by progress; Top and any other indent shrink its
		// height instead. For example, a 200-pixel-wide bar at scale 1 and progress 0.25 is drawn
		// 50 wide.
		if (m_indent == ProgressBarIndent.Left || 
			m_indent == ProgressBarIndent.Right) {
			progRect = new Rect(
				m_worldRect.x + m_barOffset.x * m_worldScaleX, 
				m_worldRect.y + m_barOffset.y * m_worldScaleY,
				m_barImage.width * m_worldScaleX * m_progress,
				m_barImage.height * m_worldScaleY);
		} else {
			progRect = new Rect(
				m_worldRect.x + m_barOffset.x * m_worldScaleX, 
				m_worldRect.y + m_barOffset.y * m_worldScaleY,
				m_barImage.width * m_worldScaleX,
				m_barImage.height * m_worldScaleY * m_progress);
		}
		
		Rect texCoords;
		if (m_indent == ProgressBarIndent.Left) {
			// Left keeps the filled part against the right edge: the rect moves right by the
			// unfilled width (150 in the example) and the right end of the texture is sampled.
			progRect.x += m_barImage.width * m_worldScaleX * (1 - m_progress);
			texCoords = new Rect(1 - m_progress, 0, m_progress, 1);
		} else 
		if (m_indent == ProgressBarIndent.Right) {		
			texCoords = new Rect(0, 0, m_progress, 1);
		} else 
		if (m_indent == ProgressBarIndent.Top) {
			// Top pushes the rect down by the unfilled height so the bar grows up from the bottom
			// edge.
			progRect.y += m_barImage.height * m_worldScaleY * (1 - m_progress);
			texCoords = new Rect(0, 0, 1, m_progress);
		} else {
			texCoords = new Rect(0, 1 - m_progress, 1, m_progress);
		}
		
		GUI.DrawTextureWithTexCoords(progRect, m_barImage, texCoords);
		
		// Rotating by the negated angle undoes the earlier rotation, so later GUI drawing is
		// unaffected.
		if (m_worldRotation != 0) {
    		GUIUtility.RotateAroundPivot(-m_worldRotation, this.m_worldPosition);
    	}
    	GUI.color = c;
	}
}
