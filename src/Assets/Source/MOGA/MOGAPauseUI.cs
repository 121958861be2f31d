using UnityEngine;

public class MOGAPauseUI : MOGABaseUI {
	
	public KWPopupPanel pausePanel;
	
	protected override void InitData()
	{
		
		base.InitData();
		
		m_frameCount = 0;
		maxButtonNum = 4;
		framePoss = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];	
	}
	
	public override void GenerateFrame()
	{
		base.GenerateFrame();
		
		pausePanel.AddWidget(_framePanel,3);
	}
	
	public override void RefreshFrame()
	{
		base.RefreshFrame();
		
	}
	
	public override void MoveFrame(MOGAMove mogaMove)
	{
		base.MoveFrame(mogaMove);
		
		if (mogaMove == MOGAMove.Up)
		{
			m_frameCount--;
			
			//向上移动，在0的基础上减1，所以要为正数加变量
			if(m_frameCount < 0)
			{
				m_frameCount +=  maxButtonNum;
			}
		}
		else if (mogaMove == MOGAMove.Down)
		{
			m_frameCount++;
			
			////向下移动，markButton数量减1，所以要不大于总数减变量
			if(m_frameCount > maxButtonNum - 1)
			{
				m_frameCount -= maxButtonNum;
			}
		}
		
		RefreshFrame();
		
	}
	
}
