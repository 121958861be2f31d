/*
 * Renders text from bitmap font atlases, where each character code indexes a table of glyph
 * positions and widths inside one texture. KWFont keeps the atlas and a pixel snapshot of it.
 * Subclasses set the line height and fill the per-character table in their constructors, so that
 * table must exist before any method is called. WriteChar copies glyph pixels into a Color32
 * buffer owned by the caller, and DrawChar draws glyphs straight to the screen through IMGUI. Both
 * return the glyph's advance width so callers can move the pen along a line, and CharsInWidth and
 * StringWidth measure text with the same widths for layout.
 */
using UnityEngine;


/// <summary>
/// Location of one glyph in the atlas: m_x and m_y are the pixel offsets of its left column and top
/// row, counted from the texture's left and top edges, and m_width is both the number of columns it
/// occupies and how far the pen advances after it.
/// </summary>
public class CharLocation
{
	public ushort m_x;
	public ushort m_y;
	public ushort m_width;
	
	public CharLocation(ushort x, ushort y, ushort width)
	{
		m_x = x;
		m_y = y;
		m_width = width;
	}
}


/// <summary>
/// Base font that holds the atlas and its pixel snapshot and does all clipping, copying, drawing
/// and measuring from asciiMap.
/// </summary>
public class KWFont
{
	
	/// <summary>
	/// Indexed directly by character code, so every char passed to the methods must be below the
	/// table's length; it stays null in the base class until a subclass constructor assigns it.
	/// </summary>
	protected CharLocation[] asciiMap;
	
	//font texture
	private Texture2D m_fontTexture; 
	/// <summary>
	/// Pixel copy of the whole atlas, read once at construction. GetPixels32 returns rows bottom
	/// first, which is why WriteChar flips row indices. Later edits to the texture are not seen
	/// here.
	/// </summary>
	private Color32[] cache;
	/// <summary>
	/// Atlas size, cached at construction; used to index cache row by row and to turn pixel offsets
	/// into 0..1 texture coordinates in DrawChar.
	/// </summary>
	private int textureHeight;
	private int textureWidth;
	
	//font height
	protected ushort m_height = 34;
	
	/// <summary>
	/// The texture must be readable for GetPixels32 to succeed. height replaces the default of 34
	/// and sets how many rows each glyph spans, both in the atlas and on output.
	/// </summary>
	public KWFont(Texture2D fontTexture, ushort height)
	{
		m_height = height;
		m_fontTexture = fontTexture;
		cache = fontTexture.GetPixels32();
		textureWidth = fontTexture.width;
		textureHeight = fontTexture.height;
	}
	
	public int height
	{
		get { return m_height;}
	}
	
	/// copy a char pixels into a array
	public int WriteChar(Color32[] dest, int x, int y, int maxWidth, int maxHeight, char c)
	{
		// Skips the copy when the glyph lies wholly right of or below the buffer, or wholly left
		// of it (x at or below minus the glyph width). The advance width is still returned, so
		// callers can keep laying out text that runs off the edge. Only the left, right and bottom
		// edges are clipped, so y is expected to be zero or more.
		if(x < maxWidth && x > -asciiMap[c].m_width && y < maxHeight)
		{
			// Number of glyph columns hidden past the left edge; e.g. x = -3 skips glyph columns
			// 0-2, and glyph column 3 lands in buffer column 0.
			int skipX = Mathf.Max(-x, 0);
			// Rows kept: the font height, cut so the glyph stops at the buffer's bottom edge; e.g.
			// height 36 at y = 80 in a 100-row buffer keeps 20 rows.
			int actuallyheight = Mathf.Min(m_height, maxHeight - y);
			// Columns kept, counted from the glyph's own left edge: its width, cut at the buffer's
			// right edge. So a 20-wide glyph at x = 90 in a 100-wide buffer copies columns 0-9.
			int actuallywidth = Mathf.Min(asciiMap[c].m_width, maxWidth - x);
			
			// i walks glyph columns and j walks glyph rows from the top, both relative to the
			// glyph.
			for(int i = skipX; i < actuallywidth; ++i)
			{
				for(int j = 0; j < actuallyheight; ++j)
	     		{
					// The buffer and the snapshot are both stored bottom row first, while y and
					// m_y count from the top, so each side converts a top-based row to height -
					// row - 1. The buffer must therefore hold maxWidth * maxHeight pixels with a
					// row length of maxWidth. Pixels are overwritten, not blended.
					dest[(maxHeight - j - y - 1) * maxWidth + i + x] 
						=  cache[(textureHeight - j - asciiMap[c].m_y -1) * textureWidth 
					             	+ i + asciiMap[c].m_x];
				}
			} 
		}
		// The advance is the full glyph width, whether or not any part was copied.
		return asciiMap[c].m_width;
	}
	
	
	
	/// From Texture2D to screen
	public int DrawChar(char c, Rect dest/* the position and size of dest on screen*/, 
		float scaleX, float scaleY/* scale from Texture2D to screen*/, 
		int x, int y, /*x, y is position offset and begin from top left corner*/
		int maxWidth, int maxHeight)/*the size of Texture2D*/
	{
		// Same visibility test as WriteChar, applied to a virtual maxWidth by maxHeight area that
		// dest represents on screen.
		if(x < maxWidth && x > -asciiMap[c].m_width && y < maxHeight)
		{
			int skipX = Mathf.Max(-x, 0);
			int actuallyheight = Mathf.Min(m_height, maxHeight - y);
			// Unlike WriteChar, this width is the visible part only, because it sizes both the
			// screen rectangle and the UV span; e.g. a 20-wide glyph at x = -3 in a 100-wide area
			// gives 20 - 3 = 17.
			int actuallywidth = Mathf.Min(asciiMap[c].m_width, maxWidth - x) - skipX;
			
			// Area coordinates are scaled to screen pixels and offset by dest's top-left corner.
			Rect pos = new Rect(dest.x + x * scaleX, dest.y + y * scaleY, actuallywidth * scaleX, actuallyheight * scaleY);
			// Texture coordinates start at the bottom-left. The visible glyph's bottom edge, m_y +
			// actuallyheight rows from the top, therefore becomes 1 - that / textureHeight; e.g.
			// m_y 36, height 36 and texture height 256 give v = 1 - 72/256 = 0.71875, with a
			// height of 36/256. The u start moves right by skipX so the left-clipped columns are
			// not shown.
			Rect tex = new Rect((asciiMap[c].m_x + skipX) / (float)textureWidth, 
				1 - (float)(asciiMap[c].m_y + actuallyheight) / textureHeight,
				(float)actuallywidth / textureWidth, (float)actuallyheight / textureHeight);
			// GUI drawing calls only take effect inside OnGUI, so DrawChar must be called from
			// there.
			GUI.DrawTextureWithTexCoords(pos, m_fontTexture, tex);
		}
		// Returns the full advance width like WriteChar, so pen positions from both methods agree.
		return asciiMap[c].m_width;
	}
	
	
	
	/// calculate the number of chars in the width
	public int CharsInWidth(string str, int width)
	{
		// count is the number of leading characters that fit, and len is their total width.
		int count = 0;
		int len = 0;
		for(int i = 0; i < str.Length; ++i)
		{
			// Stops at the first character that would push the total past width, even if later,
			// narrower ones would fit; e.g. widths 20, 20, 20 in width 50 give 2, while width 60
			// gives 3.
			if(len + asciiMap[str[i]].m_width > width) return count;
			else
			{
				count++;
				len += asciiMap[str[i]].m_width;
			}
		}
		// Reached when the whole string fits, giving its length; an empty string gives 0.
		return count;
	}
	
	
	/// calculate the width of s 
	public int StringWidth(string str)
	{
		// Sum of advance widths, with no spacing or kerning; e.g. "AB" in KWFontarialbd is 27 + 27
		// = 54.
		int len = 0;
		for(int i = 0; i < str.Length; ++i)
		{
			len += asciiMap[str[i]].m_width;
		}
		return len;
	}
	
}

	
	

/// <summary>
/// Font with a 36-row line height over an atlas whose glyph bands start at multiples of 36 (y = 0,
/// 36, ... 216).
/// </summary>
public class KWFontBITSUMIS : KWFont
{
	public KWFontBITSUMIS(Texture2D fontTexture) : base(fontTexture, 36)
	{
		// Entries are in character-code order. The leading run of entries all point at the atlas's
		// top-left cell with width 7. Zero-width entries draw nothing and do not move the pen.
		this.asciiMap = new CharLocation[]{
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(0, 0, 7),
			new CharLocation(247, 216, 12),
			new CharLocation(0, 0, 7),
			new CharLocation(7, 0, 10),
			new CharLocation(17, 0, 11),
			new CharLocation(28, 0, 24),
			new CharLocation(52, 0, 19),
			new CharLocation(71, 0, 22),
			new CharLocation(93, 0, 7),
			new CharLocation(100, 0, 10),
			new CharLocation(110, 0, 10),
			new CharLocation(120, 0, 10),
			new CharLocation(130, 0, 18),
			new CharLocation(148, 0, 7),
			new CharLocation(155, 0, 18),
			new CharLocation(173, 0, 7),
			new CharLocation(180, 0, 19),
			new CharLocation(199, 0, 20),
			new CharLocation(219, 0, 9),
			new CharLocation(228, 0, 21),
			new CharLocation(0, 36, 22),
			new CharLocation(22, 36, 20),
			new CharLocation(42, 36, 20),
			new CharLocation(62, 36, 20),
			new CharLocation(82, 36, 20),
			new CharLocation(102, 36, 22),
			new CharLocation(124, 36, 20),
			new CharLocation(144, 36, 7),
			new CharLocation(151, 36, 7),
			new CharLocation(158, 36, 19),
			new CharLocation(177, 36, 18),
			new CharLocation(195, 36, 19),
			new CharLocation(214, 36, 20),
			new CharLocation(234, 36, 2),
			new CharLocation(0, 72, 25),
			new CharLocation(25, 72, 25),
			new CharLocation(50, 72, 22),
			new CharLocation(72, 72, 22),
			new CharLocation(94, 72, 22),
			new CharLocation(116, 72, 21),
			new CharLocation(137, 72, 22),
			new CharLocation(159, 72, 22),
			new CharLocation(181, 72, 6),
			new CharLocation(187, 72, 16),
			new CharLocation(203, 72, 21),
			new CharLocation(224, 72, 20),
			new CharLocation(0, 108, 26),
			new CharLocation(26, 108, 22),
			new CharLocation(48, 108, 25),
			new CharLocation(73, 108, 25),
			new CharLocation(98, 108, 25),
			new CharLocation(123, 108, 25),
			new CharLocation(148, 108, 24),
			new CharLocation(172, 108, 23),
			new CharLocation(195, 108, 25),
			new CharLocation(220, 108, 23),
			new CharLocation(0, 144, 30),
			new CharLocation(30, 144, 22),
			new CharLocation(52, 144, 24),
			new CharLocation(76, 144, 22),
			new CharLocation(98, 144, 10),
			new CharLocation(108, 144, 19),
			new CharLocation(127, 144, 10),
			new CharLocation(137, 144, 0),
			new CharLocation(137, 144, 18),
			new CharLocation(155, 144, 0),
			new CharLocation(155, 144, 25),
			new CharLocation(180, 144, 25),
			new CharLocation(205, 144, 22),
			new CharLocation(227, 144, 22),
			new CharLocation(0, 180, 22),
			new CharLocation(22, 180, 21),
			new CharLocation(43, 180, 22),
			new CharLocation(65, 180, 25),
			new CharLocation(90, 180, 6),
			new CharLocation(96, 180, 17),
			new CharLocation(113, 180, 22),
			new CharLocation(135, 180, 20),
			new CharLocation(155, 180, 26),
			new CharLocation(181, 180, 22),
			new CharLocation(203, 180, 25),
			new CharLocation(228, 180, 25),
			new CharLocation(0, 216, 25),
			new CharLocation(25, 216, 25),
			new CharLocation(50, 216, 24),
			new CharLocation(74, 216, 22),
			new CharLocation(96, 216, 25),
			new CharLocation(121, 216, 23),
			new CharLocation(144, 216, 30),
			new CharLocation(174, 216, 21),
			new CharLocation(195, 216, 24),
			new CharLocation(219, 216, 22),
			new CharLocation(241, 216, 0),
			new CharLocation(241, 216, 6),
			new CharLocation(247, 216, 0),
			new CharLocation(247, 216, 0),
			new CharLocation(0, 0, 7)
			};	
	}
}


/// <summary>
/// Font with a 26-row line height; its constructor fills asciiMap with this font's own atlas
/// offsets.
/// </summary>
public class KWFontDigit : KWFont
{
	
	public KWFontDigit(Texture2D fontTexture) : base(fontTexture, 26)
	{
		// Digits '0' to '9', '/', ':' and 'X' use cells in the two top 26-row bands (y = 0 and
		// 26), while most other entries repeat KWFontarialbd's offsets.
		this.asciiMap = new CharLocation[]{
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(443, 132, 12),
			new CharLocation(0, 0, 12),
			new CharLocation(12, 0, 18),
			new CharLocation(30, 0, 21),
			new CharLocation(51, 0, 21),
			new CharLocation(72, 0, 33),
			new CharLocation(105, 0, 27),
			new CharLocation(132, 0, 9),
			new CharLocation(141, 0, 12),
			new CharLocation(153, 0, 12),
			new CharLocation(165, 0, 15),
			new CharLocation(180, 0, 22),
			new CharLocation(202, 0, 10),
			new CharLocation(212, 0, 12),
			new CharLocation(224, 0, 10),
			new CharLocation(85, 26, 11),
			new CharLocation(0, 0, 18),
			new CharLocation(18, 0, 14),
			new CharLocation(32, 0, 18),
			new CharLocation(50, 0, 18),
			new CharLocation(68, 0, 20),
			new CharLocation(88, 0, 19),
			new CharLocation(107, 0, 18),
			new CharLocation(0, 26, 18),
			new CharLocation(18, 26, 18),
			new CharLocation(36, 26, 18),
			new CharLocation(54, 26, 11),
			new CharLocation(466, 0, 12),
			new CharLocation(478, 0, 22),
			new CharLocation(0, 44, 22),
			new CharLocation(22, 44, 22),
			new CharLocation(44, 44, 23),
			new CharLocation(67, 44, 36),
			new CharLocation(103, 44, 27),
			new CharLocation(130, 44, 27),
			new CharLocation(157, 44, 27),
			new CharLocation(184, 44, 27),
			new CharLocation(211, 44, 25),
			new CharLocation(236, 44, 23),
			new CharLocation(259, 44, 29),
			new CharLocation(288, 44, 27),
			new CharLocation(315, 44, 10),
			new CharLocation(325, 44, 21),
			new CharLocation(346, 44, 27),
			new CharLocation(373, 44, 23),
			new CharLocation(396, 44, 31),
			new CharLocation(427, 44, 27),
			new CharLocation(454, 44, 29),
			new CharLocation(483, 44, 25),
			new CharLocation(0, 88, 29),
			new CharLocation(29, 88, 27),
			new CharLocation(56, 88, 25),
			new CharLocation(81, 88, 23),
			new CharLocation(104, 88, 27),
			new CharLocation(131, 88, 25),
			new CharLocation(156, 88, 35),
			new CharLocation(65, 26, 20),
			new CharLocation(216, 88, 25),
			new CharLocation(241, 88, 23),
			new CharLocation(264, 88, 12),
			new CharLocation(276, 88, 10),
			new CharLocation(286, 88, 12),
			new CharLocation(298, 88, 22),
			new CharLocation(320, 88, 21),
			new CharLocation(341, 88, 12),
			new CharLocation(353, 88, 21),
			new CharLocation(374, 88, 23),
			new CharLocation(397, 88, 21),
			new CharLocation(418, 88, 23),
			new CharLocation(441, 88, 21),
			new CharLocation(462, 88, 12),
			new CharLocation(475, 88, 23),
			new CharLocation(0, 132, 23),
			new CharLocation(23, 132, 8),
			new CharLocation(31, 132, 12),
			new CharLocation(43, 132, 21),
			new CharLocation(64, 132, 10),
			new CharLocation(74, 132, 33),
			new CharLocation(107, 132, 23),
			new CharLocation(130, 132, 23),
			new CharLocation(153, 132, 23),
			new CharLocation(176, 132, 23),
			new CharLocation(199, 132, 15),
			new CharLocation(214, 132, 21),
			new CharLocation(235, 132, 12),
			new CharLocation(247, 132, 23),
			new CharLocation(270, 132, 21),
			new CharLocation(291, 132, 29),
			new CharLocation(320, 132, 21),
			new CharLocation(341, 132, 21),
			new CharLocation(362, 132, 19),
			new CharLocation(381, 132, 15),
			new CharLocation(396, 132, 10),
			new CharLocation(406, 132, 15),
			new CharLocation(421, 132, 22),
			new CharLocation(0, 0, 12)
			};
	}
}

/// <summary>
/// Font with a 44-row line height over an atlas laid out in 44-row bands (y = 0, 44, 88, 132).
/// </summary>
public class KWFontarialbd : KWFont
{
	public KWFontarialbd(Texture2D fontTexture) : base(fontTexture, 44)
	{
		// Codes 0-31, 33 and 127 all point at the top-left cell with width 12. The space (32)
		// points at (443, 132), the 12-wide cell just after '~', which ends at x = 421 + 22 = 443.
		this.asciiMap = new CharLocation[]{
			//{x, y, wid}
			new CharLocation(0, 0, 12),//0
			new CharLocation(0, 0, 12),//1
			new CharLocation(0, 0, 12),//2
			new CharLocation(0, 0, 12),//3
			new CharLocation(0, 0, 12),//4
			new CharLocation(0, 0, 12),//5
			new CharLocation(0, 0, 12),//6
			new CharLocation(0, 0, 12),//7
			new CharLocation(0, 0, 12),//8
			new CharLocation(0, 0, 12),//9
			new CharLocation(0, 0, 12),//10
			new CharLocation(0, 0, 12),//11
			new CharLocation(0, 0, 12),//12
			new CharLocation(0, 0, 12),//13
			new CharLocation(0, 0, 12),//14
			new CharLocation(0, 0, 12),//15
			new CharLocation(0, 0, 12),//16
			new CharLocation(0, 0, 12),//17
			new CharLocation(0, 0, 12),//18
			new CharLocation(0, 0, 12),//19
			new CharLocation(0, 0, 12),//20
			new CharLocation(0, 0, 12),//21
			new CharLocation(0, 0, 12),//22
			new CharLocation(0, 0, 12),//23
			new CharLocation(0, 0, 12),//24
			new CharLocation(0, 0, 12),//25
			new CharLocation(0, 0, 12),//26
			new CharLocation(0, 0, 12),//27
			new CharLocation(0, 0, 12),//28
			new CharLocation(0, 0, 12),//29
			new CharLocation(0, 0, 12),//30
			new CharLocation(0, 0, 12),//31
			new CharLocation(443, 132, 12),//32
			new CharLocation(0, 0, 12),//33
			new CharLocation(12, 0, 18),//34
			new CharLocation(30, 0, 21),//35
			new CharLocation(51, 0, 21),//36
			new CharLocation(72, 0, 33),//37
			new CharLocation(105, 0, 27),//38
			new CharLocation(132, 0, 9),//39
			new CharLocation(141, 0, 12),//40
			new CharLocation(153, 0, 12),//41
			new CharLocation(165, 0, 15),//42
			new CharLocation(180, 0, 22),//43
			new CharLocation(202, 0, 10),//44
			new CharLocation(212, 0, 12),//45
			new CharLocation(224, 0, 10),//46
			new CharLocation(234, 0, 10),//47
			new CharLocation(244, 0, 21),//48
			new CharLocation(265, 0, 21),//49
			new CharLocation(286, 0, 21),//50
			new CharLocation(307, 0, 21),//51
			new CharLocation(328, 0, 21),//52
			new CharLocation(349, 0, 21),//53
			new CharLocation(370, 0, 21),//54
			new CharLocation(391, 0, 21),//55
			new CharLocation(412, 0, 21),//56
			new CharLocation(433, 0, 21),//57
			new CharLocation(454, 0, 12),//58
			new CharLocation(466, 0, 12),//59
			new CharLocation(478, 0, 22),//60
			new CharLocation(0, 44, 22),//61
			new CharLocation(22, 44, 22),//62
			new CharLocation(44, 44, 23),//63
			new CharLocation(67, 44, 36),//64
			new CharLocation(103, 44, 27),//65
			new CharLocation(130, 44, 27),//66
			new CharLocation(157, 44, 27),//67
			new CharLocation(184, 44, 27),//68
			new CharLocation(211, 44, 25),//69
			new CharLocation(236, 44, 23),//70
			new CharLocation(259, 44, 29),//71
			new CharLocation(288, 44, 27),//72
			new CharLocation(315, 44, 10),//73
			new CharLocation(325, 44, 21),//74
			new CharLocation(346, 44, 27),//75
			new CharLocation(373, 44, 23),//76
			new CharLocation(396, 44, 31),//77
			new CharLocation(427, 44, 27),//78
			new CharLocation(454, 44, 29),//79
			new CharLocation(483, 44, 25),//80
			new CharLocation(0, 88, 29),//81
			new CharLocation(29, 88, 27),//82
			new CharLocation(56, 88, 25),//83
			new CharLocation(81, 88, 23),//84
			new CharLocation(104, 88, 27),//85
			new CharLocation(131, 88, 25),//86
			new CharLocation(156, 88, 35),//87
			new CharLocation(191, 88, 25),//88
			new CharLocation(216, 88, 25),//89
			new CharLocation(241, 88, 23),//90
			new CharLocation(264, 88, 12),//91
			new CharLocation(276, 88, 10),//92
			new CharLocation(286, 88, 12),//93
			new CharLocation(298, 88, 22),//94
			new CharLocation(320, 88, 21),//95
			new CharLocation(341, 88, 12),//96
			new CharLocation(353, 88, 21),//97
			new CharLocation(374, 88, 23),//98
			new CharLocation(397, 88, 21),//99
			new CharLocation(418, 88, 23),//100
			new CharLocation(441, 88, 21),//101
			new CharLocation(462, 88, 12),//102
			new CharLocation(475, 88, 23),//103
			new CharLocation(0, 132, 23),//104
			new CharLocation(23, 132, 8),//105
			new CharLocation(31, 132, 12),//106
			new CharLocation(43, 132, 21),//107
			new CharLocation(64, 132, 10),//108
			new CharLocation(74, 132, 33),//109
			new CharLocation(107, 132, 23),//110
			new CharLocation(130, 132, 23),//111
			new CharLocation(153, 132, 23),//112
			new CharLocation(176, 132, 23),//113
			new CharLocation(199, 132, 15),//114
			new CharLocation(214, 132, 21),//115
			new CharLocation(235, 132, 12),//116
			new CharLocation(247, 132, 23),//117
			new CharLocation(270, 132, 21),//118
			new CharLocation(291, 132, 29),//119
			new CharLocation(320, 132, 21),//120
			new CharLocation(341, 132, 21),//121
			new CharLocation(362, 132, 19),//122
			new CharLocation(381, 132, 15),//123
			new CharLocation(396, 132, 10),//124
			new CharLocation(406, 132, 15),//125
			new CharLocation(421, 132, 22),//126
			new CharLocation(0, 0, 12)//127
			};
	}
}
