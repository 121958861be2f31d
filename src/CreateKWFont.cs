/*
 * Bakes a font into a bitmap atlas plus a generated C# glyph map at run time. Start measures the
 * characters with a wrapping GUIStyle, grows the texture size until every wrapped row fits, writes
 * a KWFont subclass source file whose glyph positions follow the same wrapping, and allocates the
 * capture texture. OnGUI draws the same characters at the top-left of the screen every frame, and
 * on the third Update a coroutine copies that screen region into the texture and saves it as a
 * PNG. Both files are named from the capitalized font name and written relative to the working
 * directory.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CreateKWFont : MonoBehaviour
{
    /// <summary>
    /// Printable ASCII from '!' to '~' in ascending code order, without space; CreateKWFontClass
    /// relies on that order.
    /// </summary>
    private const string asciiChar =
    "!\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";

    public Font font;

    private bool created;
    private int count;
    private Texture2D tex;
    private int texWidth;
    private int texHeight;
    private int lineHeight;
    private GUIStyle style;
    private string fontname;

    void Start()
    {
        style = new GUIStyle();
        style.font = font;
        style.normal.textColor = new Color(1, 1, 1, 1);
        style.wordWrap = true;

        Vector2 size = style.CalcSize(new GUIContent(asciiChar));
        // The height of the whole set measured as one line serves as the row height for the
        // layout, the generated class and the texture.
        lineHeight = Mathf.RoundToInt(size.y);

        texWidth = 64;
        texHeight = 64;

        // Grows the size until the wrapped rows fit: from 64x64, a set needing more height first
        // doubles the width to 128, then raises the height to 128, then doubles the width to 256,
        // and so on, so the width stays a power of two.
        while (true)
        {
            int lineNumber = 1;
            float width = 0;

            for (int i = 0; i < asciiChar.Length; ++i)
            {
                string letter = asciiChar.Substring(i, 1);
                size = style.CalcSize(new GUIContent(letter));

                // A glyph that does not fit the rest of the row starts a new row holding just that
                // glyph's width.
                if (width + size.x > texWidth)
                {
                    ++lineNumber;
                    width = size.x;
                }
                else
                {
                    width += size.x;
                }
            }

            int height = lineHeight * lineNumber;

            if (height > texHeight)
            {
                if (texHeight < texWidth)
                {
                    texHeight = texWidth;
                }
                else
                {
                    texWidth *= 2;
                }
            }
            else
            {
                // Once everything fits, the height is cut to exactly the rows used.
                texHeight = lineNumber * lineHeight;
                break;
            }
        }

        // The font name needs at least one character; a font named "mono" gives fontname "Mono"
        // and class KWFontMono.
        string name = font.name.Substring(0, 1);
        name = name.ToUpper();
        fontname = name + font.name.Substring(1);

        // Runs after the size loop because the glyph layout it writes reads texWidth and
        // lineHeight.
        CreateKWFontClass();

        tex = new Texture2D(texWidth, texHeight, TextureFormat.ARGB32, false);
    }

    void OnGUI()
    {
        // The width is texWidth and wordWrap is on, so the label wraps as the measuring loop
        // predicted; GUI coordinates start at the top of the screen.
        GUI.Label(new Rect(0, 0, texWidth, texHeight), asciiChar, style);
    }

    void Update()
    {
        if (!created)
        {
            ++count;

            // Capture starts on the third Update, after OnGUI has drawn the label; created then
            // blocks any further capture.
            if (count == 3)
            {
                StartCoroutine(ReadFontTexture());
                created = true;
            }
        }
    }

    // the frame buffer can be read once the frame is drawn
    IEnumerator ReadFontTexture()
    {
        yield return new WaitForEndOfFrame();
        // ReadPixels counts from the bottom-left of the screen, so the top-left label region
        // begins at Screen.height - texHeight.
        tex.ReadPixels(new Rect(0, Screen.height - texHeight, texWidth, texHeight), 0, 0);
        CreateFontTexture();
    }

    void CreateFontTexture()
    {


        byte[] bytes = tex.EncodeToPNG();

        // FileMode.Create replaces any existing file with this name.
        string targetFile = "KWFont" + fontname + ".png";

        if (targetFile.Length > 0)
        {
            FileStream fs = new FileStream(targetFile, FileMode.Create, FileAccess.Write);
            BinaryWriter w = new BinaryWriter(fs);
            for (int i = 0; i < bytes.Length; i++)
            {
                w.Write(bytes[i]);
            }

            w.Close();
        }
    }

    /// <summary>
    /// Generates source for a KWFont subclass whose constructor passes the texture and lineHeight
    /// to the base and fills asciiMap with 128 entries indexed by character code.
    /// </summary>
    void CreateKWFontClass()
    {
        string className = "KWFont" + fontname;

        string outputText = string.Empty;

        outputText += "using UnityEngine;\n";
        outputText += "using System.Collections;\n\n";
        outputText += "public class " + className + " : KWFont\n";
        outputText += "{\n";
        outputText += "    public " + className + "(Texture2D fontTexture)\n";
        outputText += "        : base(fontTexture, " + lineHeight.ToString() + ")\n";
        outputText += "    {\n";
        outputText += "        asciiMap = new CharLocation[128]\n";
        outputText += "        {\n";

        int posx = 0;
        int posy = 0;
        string letter = asciiChar.Substring(0, 1);
        Vector2 size = style.CalcSize(new GUIContent(letter));
        // Codes outside asciiChar, space among them, get an empty glyph at 0,0 whose advance is
        // the width of '!'.
        int space = Mathf.RoundToInt(size.x);

        int count = 0;

        for (int i = 0; i < 127; ++i)
        {
            // count walks asciiChar in step with i: i = 32 is below '!' (33) and gets a filler, i
            // = 33 writes '!' and moves count to 1, and after '~' (126) count runs past the end so
            // the rest are fillers.
            if (count >= asciiChar.Length || i < asciiChar[count])
            {
                outputText += "            new CharLocation( 0, 0, " + space.ToString() + " ),\n";
            }
            else
            {
                letter = asciiChar.Substring(count, 1);
                size = style.CalcSize(new GUIContent(letter));
                int width = Mathf.RoundToInt(size.x);

                // Same wrap rule as Start, so each position matches where OnGUI drew the glyph.
                if (posx + size.x > texWidth)
                {
                    posx = 0;
                    posy += lineHeight;
                }

                outputText += "            new CharLocation( " + posx.ToString() + ", " + posy.ToString() + ", " + width.ToString() + "),\t// " + letter + "\n";
                posx += width;
                ++count;
            }
        }

        // Entry 127 follows the loop without a trailing comma, giving 128 entries.
        outputText += "            new CharLocation( 0, 0, " + space.ToString() + " )\n";

        outputText += "        };\n";
        outputText += "    }\n";
        outputText += "}\n";


        string cs_FileName = className + ".cs";
        if (cs_FileName.Length > 0)
        {
            FileStream fs = new FileStream(cs_FileName, FileMode.Create, FileAccess.Write);
            BinaryWriter w = new BinaryWriter(fs);
            for (int i = 0; i < outputText.Length; i++)
            {
                // Each char goes through BinaryWriter's default UTF-8 encoding, with no length
                // prefix.
                w.Write(outputText[i]);
            }

            w.Close();
        }
    }
}
