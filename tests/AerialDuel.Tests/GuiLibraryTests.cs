/*
 * Tests the KWGui2D widget library through the Run harness. Apart from the splash test, each test
 * starts a run with no scene and puts a GuiHolder on a new GameObject, so every stepped frame
 * calls the library's Update and then its Draw. Widgets are added with a layer number, and taps,
 * touches and drags are fed in through Run.Frames. Results are read from widget callbacks and
 * state, and from the draw list, whose entries carry a texture name, any texture coordinates and a
 * screen rect.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// holds a KWGui2D the way the game's screens do: Update in Update, Draw in OnGUI
public class GuiHolder : MonoBehaviour
{
	public KWGui2D gui = new KWGui2D();
	void Update() { gui.Update(); }
	void OnGUI() { gui.Draw(); }
}

public class GuiLibraryTests
{
	/// <summary>
	/// The name is what Run.Drawn and Run.Draw match on, and 64x64 is the default size that sets a
	/// widget's rect in the tests below.
	/// </summary>
	static Texture2D Tex(string name, int w = 64, int h = 64) { return new Texture2D(w, h) { name = name }; }

	[Fact]
	public void StartShowsTheSplashAndLoadsTheMainMenu()
	{
		var run = new Run("Loading").Frames(5, "5 draws");
		DrawItem splash = run.Draw("Image960/KWSplashLandscape_960");
		Assert.Equal(new Rect(0, 0, 960, 640), splash.rect);
		Assert.True(run.Logged("LoadLevel Start"));
	}

	[Fact]
	public void ButtonFiresOnReleaseInsideItsRectOnly()
	{
		var run = new Run(null);
		KWGui2D gui = new GameObject("gui").AddComponent<GuiHolder>().gui;
		int fired = 0;
		// With 64x64 textures the button covers 100 to 164 on both axes, so the tap at 120,130
		// lands inside it.
		var btn = new KWButton(Tex("b1"), Tex("b2")) { localPosition = new Vector2(100, 100), action = w => fired++ };
		gui.AddWidget(btn, 1);
		run.Frames(3, "1 tap 120 130");
		Assert.Equal(1, fired);
		// The touch begins inside the button but ends at 400,400, outside it, so the count stays
		// at 1: only the release point decides.
		run.Frames(3, "1 touch 0 began 120 130", "2 touch 0 ended 400 400");
		Assert.Equal(1, fired);
		// the mouse stands for the finger on a desktop
		Application.platform = RuntimePlatform.WindowsPlayer;
		// On WindowsPlayer the tap is read as a mouse click, and 150,150 is still inside the
		// 100..164 rect, so the button fires again.
		run.Frames(3, "1 tap 150 150");
		Assert.Equal(2, fired);
	}

	[Fact]
	public void PopupPanelTakesTheTouchFromWidgetsUnderIt()
	{
		var run = new Run(null);
		KWGui2D gui = new GameObject("gui").AddComponent<GuiHolder>().gui;
		int under = 0, onTop = 0;
		gui.AddWidget(new KWButton(Tex("under"), null) { localPosition = new Vector2(100, 100), action = w => under++ }, 1);
		var popup = new KWPopupPanel();
		gui.AddWidget(popup, 10);
		popup.AddWidget(new KWButton(Tex("top"), null) { localPosition = new Vector2(300, 300), action = w => onTop++ }, 1);
		// 120,120 is inside the lower button, but while the layer-10 popup is visible it takes the
		// touch, so under stays 0.
		run.Frames(3, "1 tap 120 120", "2 draws");
		Assert.Equal(0, under);
		run.Frames(3, "1 tap 320 320");
		Assert.Equal(1, onTop);
		// drawn: the widgets first, the popup over them
		Assert.True(run.Draws.FindIndex(d => d.what == "under") < run.Draws.FindIndex(d => d.what == "top"));
		popup.visible = false;
		run.Frames(3, "1 tap 120 120");
		Assert.Equal(1, under);
	}

	[Fact]
	public void CheckboxTogglesAndRadioGroupKeepsOneChecked()
	{
		var run = new Run(null);
		var holder = new GameObject("gui").AddComponent<GuiHolder>();
		var box = new KWCheckbox(Tex("off"), Tex("on")) { localPosition = new Vector2(0, 0) };
		holder.gui.AddWidget(box, 1);
		var group = new KWRadioButtonGroup();
		holder.gui.AddWidget(group, 1);
		var a = new KWRadioButton(Tex("a0"), Tex("a1")) { localPosition = new Vector2(200, 0) };
		var b = new KWRadioButton(Tex("b0"), Tex("b1")) { localPosition = new Vector2(400, 0) };
		group.AddWidget(a, 1);
		group.AddWidget(b, 1);
		// With a checked first, the tap at 410,10, inside b's 400..464 rect, must also uncheck a.
		a.Check();
		run.Frames(3, "1 tap 10 10");
		Assert.True(box.isChecked);
		run.Frames(3, "1 tap 10 10");
		Assert.False(box.isChecked);
		run.Frames(3, "1 tap 410 10");
		Assert.True(b.isChecked);
		Assert.False(a.isChecked);
	}

	[Fact]
	public void SliderMapsItsHandlePositionToItsRange()
	{
		var run = new Run(null);
		var holder = new GameObject("gui").AddComponent<GuiHolder>();
		// The asserts fit a 200-pixel track centred on the slider's position: at x 480 its ends
		// are 380 and 580, and x 480 maps to -10 + (480 - 380) / 200 * 20 = 0, while the first
		// drag's end at 600 stops at the maximum.
		var slider = new KWSlider(-10, 10, 200, Tex("handle"), new Vector2(64, 64), Tex("bar", 220, 20));
		slider.localPosition = new Vector2(480, 320);
		holder.gui.AddWidget(slider, 1);
		Assert.Equal(-10, slider.curValue);
		// the handle starts at the left end (x 380); drag it to the right end, then to the middle
		run.Frames(8, "1 drag 380 320 600 320 5");
		Assert.Equal(10, slider.curValue);
		run.Frames(8, "1 drag 580 320 480 320 5");
		Assert.Equal(0, slider.curValue);
	}

	[Fact]
	public void ProgressBarCropsFromItsIndentSide()
	{
		var run = new Run(null);
		var holder = new GameObject("gui").AddComponent<GuiHolder>();
		var left = new KWProgressBar(Tex("back1"), Tex("bar1", 100, 10), new Vector2(5, 5), ProgressBarIndent.Left) { progress = 0.25f };
		var top = new KWProgressBar(Tex("back2"), Tex("bar2", 10, 100), Vector2.zero, ProgressBarIndent.Top) { progress = 0.5f, localPosition = new Vector2(200, 0) };
		holder.gui.AddWidget(left, 1);
		holder.gui.AddWidget(top, 1);
		left.progress = 2f;
		Assert.Equal(1f, left.progress);
		left.progress = 0.25f;
		run.Frames(1);
		DrawItem l = run.Draw("bar1");
		// Left indent crops from the left: at 0.25 only the texture's right quarter (u 0.75, width
		// 0.25) is drawn, at x 5 + 75 = 80 with width 25.
		Assert.Equal("bar1[0.75,0,0.25,1]", l.what);
		Assert.Equal(new Rect(5 + 75, 5, 25, 10), l.rect);
		DrawItem t = run.Draw("bar2");
		// Top indent at 0.5 draws texture v 0 to 0.5, counted from the bottom in Unity, into the
		// bar's lower half: y 50, height 50.
		Assert.Equal("bar2[0,0,1,0.5]", t.what);
		Assert.Equal(new Rect(200, 50, 10, 50), t.rect);
	}

	[Fact]
	public void LabelLaysOutTextWithTheArialFont()
	{
		var run = new Run(null);
		var holder = new GameObject("gui").AddComponent<GuiHolder>();
		var font = new KWFontarialbd(Tex("arialbd", 512, 256));
		// The label is 300 wide at x 100, so right alignment starts each line at 100 + 300 minus
		// that line's width in the font.
		var label = new KWLabel(300, 200, font) { alignment = TextAlignment.Right, localPosition = new Vector2(100, 50) };
		label.text = "ab\nc";
		holder.gui.AddWidget(label, 1);
		run.Frames(1);
		var glyphs = run.Draws.Where(d => d.what.StartsWith("arialbd")).ToList();
		Assert.Equal(3, glyphs.Count);
		int ab = font.StringWidth("ab"), c = font.StringWidth("c");
		Assert.Equal(100 + 300 - ab, glyphs[0].rect.x);
		Assert.Equal(100 + 300 - c, glyphs[2].rect.x);
		// The second line sits one font height plus a sixth of it below the label's top at y 50.
		Assert.Equal(50 + font.height + font.height / 6, glyphs[2].rect.y);
		label.alignment = TextAlignment.Center;
		run.Frames(1);
		Assert.Equal(100 + (300 - ab) / 2, run.Draws.First(d => d.what.StartsWith("arialbd")).rect.x);
	}
}
