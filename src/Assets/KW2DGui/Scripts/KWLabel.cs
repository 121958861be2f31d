/*
 * A text label that lays out its string line by line with a KWFont. In texture mode it rasterizes
 * glyphs into a Color32 buffer and uploads that buffer to its own Texture2D. Otherwise it draws
 * glyphs directly during each Draw. RefreshTexture is the one layout routine for both modes. In
 * texture mode the setters for text, alignment, wrap and line spacing re-run it; in direct mode
 * Draw runs it every frame, inside any rotation.
 */
using UnityEngine;

/// <summary>
/// The KWLabel can display strings with letters in a KWFont. 
/// If you set createTexture true, KWLabel will be drawn into a texture when text set.
/// </summary>
public class KWLabel : KWWidget
{
	int m_width, m_height;
	KWFont m_font;
	
	TextAlignment m_alignment;
	bool m_wrap;
	int m_lineSpace;
	
	string m_text;
	Color m_color;
	
	bool m_createLabelTexture;
	Texture2D labelTexture;
	Color32[] textColor;

	
	public KWLabel (int width, int height, KWFont font) : this(width, height, font, false) {}
	/// <summary>
	/// A fully transparent color, written over the whole pixel buffer before each texture layout.
	/// </summary>
	Color32 clearColor = new Color32(0, 0, 0, 0);
	
	public KWLabel (int width, int height, KWFont font, bool createTexture)
		: base(Vector2.zero, null, null, null)
	{
		this.m_width = width;
		this.m_height = height;
		this.m_font = font;
		this.m_createLabelTexture = createTexture;
		
		this.m_text = string.Empty;
		// Default spacing is one sixth of the font height in integer pixels; an 18-pixel font
		// gives 3.
		this.m_lineSpace = font.height / 6;

        // Texture mode backs the normal image with a width × height buffer holding one Color32 per
        // pixel.
        if (m_createLabelTexture) {
			m_normalImage = new Texture2D(m_width, m_height);
			textColor = new Color32[width*height];
		}
		
		m_localSize = new Vector2(m_width, m_height);
		m_worldRect.width = m_localSize.x;
		m_worldRect.height = m_localSize.y;
		
		m_alignment = TextAlignment.Left;
	}
	
	public TextAlignment alignment {
		get { return m_alignment; }
		set {
			m_alignment = value;
			if (m_createLabelTexture) RefreshTexture();
		}
	}
	
	public bool wrap {
		get { return m_wrap; }
		set {
			m_wrap = value;
			if (m_createLabelTexture) RefreshTexture();
		}
	}
	
	public string text {
		get { return m_text; }
		set {
			// Assigning the same text skips the relayout.
			if (! m_text.Equals(value)) {
				m_text = value;
				if (m_createLabelTexture) RefreshTexture();
			}
		}
    }

	public int lineSpace {
		get { return m_lineSpace; }
		set {
			m_lineSpace = value;
			if (m_createLabelTexture) RefreshTexture();
		}
	}
	
    /// <summary>
    /// Lays out one output line per loop. current holds the rest of the text from stringStart,
    /// chars is how many characters go on this line, and x, y are the pen position in label pixels.
    /// </summary>
    void RefreshTexture ()
    {   
    	int stringStart = 0; // start of the current string to print
        string current = m_text;
        
        int x = 0, y = 0;
        
        int h = m_height;
        
        if(m_createLabelTexture) {
			for(int i = 0; i < textColor.Length; i++)
			{
				textColor[i] = clearColor;
			}
        }

		while (true) {
			if (current.Length == 0) break;
			
			int chars = m_font.CharsInWidth(current, m_width); // number of chars of current string to print
			// Without wrap, a line runs to the next newline or to the end of the text, even past
			// the label width. With wrap, it also stops where CharsInWidth says the width is full.
			int hardbreakpos = current.IndexOf('\n');
			if (hardbreakpos >= 0) {
				if (m_wrap) {
					chars = Mathf.Min(hardbreakpos, chars);
				} else {
					chars = hardbreakpos;
				}
			} else if (! m_wrap) {
				chars = current.Length;
			}
			
			if (chars > 0) {
				// Right and center alignment offset the pen by the unused width. A 60-pixel line
				// in a 100-pixel label starts at x 40 or x 20.
				if (m_alignment == TextAlignment.Right) {
					x = m_width - m_font.StringWidth(current.Substring(0, chars));
				} else if (m_alignment == TextAlignment.Center) {
					x = (m_width - m_font.StringWidth(current.Substring(0, chars))) / 2;
				} else {
					x = 0;
				}
									
				for (int i = 0; i < chars; i++) {
				
					// Return char width
					if(m_createLabelTexture == true) {
						x += m_font.WriteChar(textColor, x, y, m_width, m_height, current[i]);
					} else {
						x += m_font.DrawChar(current[i], m_worldRect, m_worldScaleX, m_worldScaleY, x, y, m_width, m_height);
					}
				}
				
				// Stops after the current line when the height left cannot hold more than one line
				// of the font.
				if (h <= m_font.height) break; // Text with invalid height
			}
			
			// An 18-pixel font with spacing 3 puts lines at y 0, 21 and 42.
			y += (m_font.height + m_lineSpace);
			if (y >= m_height) break;
			
			h = m_height - y;

			stringStart += chars;
			if (stringStart >= m_text.Length) break;

			// Skipping the newline that ended the line keeps it from being drawn. A blank line has
			// chars 0, so it only advances y.
			if (m_text[stringStart] == '\n') stringStart++;
			current = m_text.Substring(stringStart);
		}
		if(m_createLabelTexture) {
			((Texture2D)m_normalImage).SetPixels32(textColor);
			((Texture2D)m_normalImage).Apply();
		}
    }	
    
    public override void Draw ()
    {
    	if (! visible) return;
    	if (m_createLabelTexture) {
    		base.Draw();
    	} else {
    	    // Glyphs are tinted by the widget alpha, and GUI.color is restored afterwards.
    	    // Rotation about the world position is undone afterwards so later GUI drawing is
    	    // unaffected.
    	    Color c = GUI.color;
    	    GUI.color = new Color(1, 1, 1, m_alpha);
    	
    	    if (m_worldRotation != 0) {
    	    	GUIUtility.RotateAroundPivot(m_worldRotation, this.m_worldPosition);
    	    }
    	
            RefreshTexture();
        
    	    if (m_worldRotation != 0) {
    	    	GUIUtility.RotateAroundPivot(-m_worldRotation, this.m_worldPosition);
    	    }    	
    	
    	    GUI.color = c;
    	}
    }
}
