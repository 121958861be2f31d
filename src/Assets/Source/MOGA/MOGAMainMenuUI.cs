/*
 * Four-position frame on the main menu's bottom panel that starts at index 1; Left and Right step
 * through 0 to 3 and wrap at both ends.
 */
using UnityEngine;

public class MOGAMainMenuUI : MOGABaseUI {
	
	/*
	 * 进入主菜单战局选中状态
	 * 
	 * */
	
	public KWPanel bottomPanel;
	
	//7.主菜单界面移动时，frame的第一位置要与战局同步
	
	protected override void InitData()
	{
		base.InitData();
		
		m_frameIndex = 1;
		maxButtonNum = 4;
		framePositions = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];
	}
	
	public override void GenerateFrame()
	{
		
		base.GenerateFrame();
		
		bottomPanel.AddWidget(_framePanel,3);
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
				// Left from 0 gives -1 + 4 = 3.
				m_frameIndex +=  maxButtonNum;
			}
		}
		else if (mogaMove == MOGAMove.Right)
		{
			m_frameIndex++;
			
			if(m_frameIndex > maxButtonNum - 1)
			{
				// Right from 3 gives 4 - 4 = 0.
				m_frameIndex -= maxButtonNum;
			}
		}
	
		RefreshFrame();
		
	}
}
