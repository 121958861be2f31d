/*
 * Base for gamepad selection frames. GenerateFrame builds a panel holding four copies of one
 * corner image, each rotated 90 degrees more than the last. RefreshFrame puts the corners at the
 * edges of the rectangle frameSizes[m_frameIndex] and moves the panel to
 * framePositions[m_frameIndex]. Subclasses size those arrays and choose the start index in
 * InitData, and change m_frameIndex in MoveFrame.
 */
using UnityEngine;

public class MOGABaseUI {
	
	/*
	 * windows界面要切换的几种情况：
	 * 1.窗口出现时，窗口首选项出现焦点；
	 * */

	protected static bool _isLoadCommonImage = false;
	/// <summary>
	/// Static, so the corner texture is loaded once and shared by every frame.
	/// </summary>
	protected static Texture _imgCorner;

	protected int maxButtonNum;
	
	protected KWPanel _framePanel;
	protected KWSprite [] _sprCorners;
	/// <summary>
	/// Sign per corner, multiplied by half the frame size: size (200, 80) puts corner 2 at (100,
	/// 40).
	/// </summary>
	protected Vector2[] _frameDirs;
	
	public Vector2[] frameSizes;
	public Vector2[] framePositions;
	
	protected int _lastFrameIndex;
	protected int m_frameIndex;
	public int frameIndex{
		get{
			return m_frameIndex;
		}
	}
	
	public MOGABaseUI()
	{
		// InitData is virtual and called here, so a subclass override runs before the subclass's
		// own constructor body.
		InitData();
	}
	
	protected virtual void InitData()
	{
		_frameDirs = new Vector2[4];
		
		_frameDirs[0] = new Vector2(-1,-1);

		_frameDirs[1] = new Vector2(1,-1);

		_frameDirs[2] = new Vector2(1,1);

		_frameDirs[3] = new Vector2(-1,1);
	}
	
	protected static void LoadCommonImage()
	{
		if (_isLoadCommonImage)
		{
			return;
		}
		
		_isLoadCommonImage = true;
		
		_imgCorner = Resources.Load("Image960/GamePad/cornerSmall",typeof(Texture2D)) as Texture2D;
		
	}
	
	public virtual void GenerateFrame()
	{
		LoadCommonImage();
		
		_framePanel = new KWPanel();
		_sprCorners = new KWSprite[4];
		
		for(int i = 0;i < _sprCorners.Length;i++)
		{
			_sprCorners[i] = new KWSprite(_imgCorner);
			_sprCorners[i].MakeCenterAsAnchor();
			_sprCorners[i].ContainerRotate(90 * i);
			_framePanel.AddWidget(_sprCorners[i],1);
		}
		
		RefreshFrame();
		
	}
	
	public virtual void RefreshFrame()
	{
		for(int i = 0;i < _sprCorners.Length;i++)
		{
			_sprCorners[i].localPosition = new Vector2(_frameDirs[i].x * frameSizes[m_frameIndex].x / 2, _frameDirs[i].y * frameSizes[m_frameIndex].y / 2);
		}
		
		_framePanel.localPosition = framePositions[m_frameIndex];
		
	}
	
	public virtual void MoveFrame(MOGAMove mogaMove)
	{
	}
}
