/*
 * Three-position frame on settingPanel, with indices 0 and 1 on one row and index 2 on another.
 */
using UnityEngine;

public class MOGASettingUI : MOGABaseUI {
	
	public KWPopupPanel settingPanel;
		
	protected override void InitData()
	{
		
		base.InitData();
		
		m_frameIndex = 0;
		maxButtonNum = 3;
		framePositions = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];
	}
	
	public override void GenerateFrame()
	{
		base.GenerateFrame();
		
		settingPanel.AddWidget(_framePanel,3);
	}
	
	public override void RefreshFrame()
	{
		base.RefreshFrame();
		
	}
	
	public override void MoveFrame(MOGAMove mogaMove)
	{
		base.MoveFrame(mogaMove);
		
		// Up or Down switches rows: 0 or 1 go to 2, and 2 goes to 0. Any other move swaps 0 and 1
		// and leaves 2 where it is.
		if (mogaMove == MOGAMove.Up || mogaMove == MOGAMove.Down)
		{
			if(m_frameIndex < 2)
			{
				m_frameIndex = 2;
			}else
			{
				m_frameIndex = 0;
			}
		}
		else if (m_frameIndex == 0)
		{
			m_frameIndex = 1;
		}
		else if (m_frameIndex == 1)
		{
			m_frameIndex = 0;
		}
		
		RefreshFrame();
		
	}
}
