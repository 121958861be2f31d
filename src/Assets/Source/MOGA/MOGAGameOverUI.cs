/*
 * Two-button game-over frame on goPanel; Left and Right switch between indices 0 and 1, wrapping
 * at both ends.
 */
using UnityEngine;

public class MOGAGameOverUI : MOGABaseUI {
	
	public KWPopupPanel goPanel;
	
	protected override void InitData()
	{
		
		base.InitData();
		
		m_frameIndex = 0;
		maxButtonNum = 2;
		framePositions = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];
	}
	
	public override void GenerateFrame()
	{
		
		base.GenerateFrame();
		
		goPanel.AddWidget(_framePanel,3);
	}
	
	public override void RefreshFrame()
	{
		base.RefreshFrame();
		
	}
	
	public override void MoveFrame(MOGAMove mogaMove)
	{
		base.MoveFrame(mogaMove);
		
		if (mogaMove == MOGAMove.Left)
		{
			m_frameIndex--;
			
			if(m_frameIndex < 0)
			{
				// Wraps around: Left from 0 gives -1 + 2 = 1.
				m_frameIndex +=  maxButtonNum;
			}
		}
		else if (mogaMove == MOGAMove.Right)
		{
			m_frameIndex++;
			
			if(m_frameIndex > maxButtonNum - 1)
			{
				// Right from 1 gives 2 - 2 = 0.
				m_frameIndex -= maxButtonNum;
			}
		}
	
		RefreshFrame();
		
	}
}
