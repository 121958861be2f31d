/*
 * Five-item vertical frame on storeDragPanel; Up and Down step through 0 to 4 and wrap at both
 * ends.
 */
using UnityEngine;

public class MOGAStoreUI : MOGABaseUI {
	
	public KWPanel storeDragPanel;
		
	protected override void InitData()
	{
		
		base.InitData();
		
		m_frameIndex = 0;
		maxButtonNum = 5;
		framePositions = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];
	}
	
	public override void GenerateFrame()
	{
		base.GenerateFrame();
		
		storeDragPanel.AddWidget(_framePanel,3);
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
			m_frameIndex--;
			
			//向上移动，在0的基础上减1，所以要为正数加变量
			if(m_frameIndex < 0)
			{
				// Up from 0 gives -1 + 5 = 4.
				m_frameIndex +=  maxButtonNum;
			}
		}
		else if (mogaMove == MOGAMove.Down)
		{
			m_frameIndex++;
			
			////向下移动，markButton数量减1，所以要不大于总数减变量
			if(m_frameIndex > maxButtonNum - 1)
			{
				// Down from 4 gives 5 - 5 = 0.
				m_frameIndex -= maxButtonNum;
			}
		}
		
		RefreshFrame();
		
	}
}
