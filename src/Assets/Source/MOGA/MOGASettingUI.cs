using UnityEngine;

public class MOGASettingUI : MOGABaseUI {
	
	public KWPopupPanel settingPanel;
		
	protected override void InitData()
	{
		
		base.InitData();
		
		m_frameCount = 0;
		maxButtonNum = 3;
		framePoss = new Vector2[maxButtonNum];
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
		
		if (mogaMove == MOGAMove.Up || mogaMove == MOGAMove.Down)
		{
			if(m_frameCount < 2)
			{
				m_frameCount = 2;
			}else
			{
				m_frameCount = 0;
			}
		}
		else if (m_frameCount == 0)
		{
			m_frameCount = 1;
		}
		else if (m_frameCount == 1)
		{
			m_frameCount = 0;
		}
		
		RefreshFrame();
		
	}
}
