/*
 * Selection frame for the mission screen with five positions: index 0 sits in topRightPanel, index
 * 1 shows objGamePadFrame instead of the drawn frame, and 2 to 4 sit in bottomPanel. MoveFrame
 * saves the old index before changing it, and RefreshFrame uses that to take the frame off its old
 * parent before adding it to the new one. At index 1, Left and Right keep the index and ask
 * warRoom to switch missions.
 */
using UnityEngine;

public class MOGAMissionUI : MOGABaseUI {
	
	/*
	 * 1.进入战局出现引导对话窗口；
	 * 2.进入战局首次执行出击开始任务时，按任意钮都可以跳过；
	 * 3.执行出击开始任务时换武器跳转去换武器 并刷新此界面
	 * 
	 * */
	
	public WarRoom warRoom;
	
	public KWPanel bottomPanel;
	public KWPanel topRightPanel;
	
	public GameObject objGamePadFrame;
	
	
	protected override void InitData()
	{
		base.InitData();
		
		m_frameIndex = 3;
		maxButtonNum = 5;
		framePositions = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];
	}
	
	public override void GenerateFrame()
	{
		base.GenerateFrame();

	}
	
	public void SetFramePos(Vector2 mFramePos)
	{
		// Places the frame panel directly, without framePositions.
		_framePanel.localPosition = mFramePos;
	}
	
	public override void RefreshFrame()
	{
		base.RefreshFrame();
		
		// Undoes the old placement first; if the index did not change, as with Left or Right at 1,
		// the same parent is cleared and set again.
		if(_lastFrameIndex == 0)
		{
			topRightPanel.RemoveWidget(_framePanel);
		}else if(_lastFrameIndex == 1)
		{
			objGamePadFrame.SetActive(false);
		}else if(_lastFrameIndex > 1)
		{
			bottomPanel.RemoveWidget(_framePanel);
		}
		
		if(m_frameIndex == 0)
		{
			topRightPanel.AddWidget(_framePanel,9);
		}else if(m_frameIndex == 1)
		{
			objGamePadFrame.SetActive(true);
		}else if(m_frameIndex > 1)
		{
			bottomPanel.AddWidget(_framePanel,3);
		}
	}
	
	public override void MoveFrame(MOGAMove mogaMove)
	{
		base.MoveFrame(mogaMove);
		
		// Must be saved before the index changes, because RefreshFrame reads it.
		_lastFrameIndex = m_frameIndex;
		
		// Up cycles 0 to 4, 1 to 0, and 2 to 4 go to 1; Down cycles 0 to 1, 1 to 3, and 2 to 4 go
		// to 0.
		if( mogaMove == MOGAMove.Up)
		{
			if(m_frameIndex == 0)
			{
				m_frameIndex = 4;
			}else if(m_frameIndex == 1)
			{
				m_frameIndex = 0;
			}else{
				m_frameIndex = 1;
			}
			
		}else if(mogaMove == MOGAMove.Down)
		{
			if(m_frameIndex == 0)
			{
				m_frameIndex = 1;
			}else if(m_frameIndex == 1)
			{
				m_frameIndex = 3;
			}else{
				m_frameIndex = 0;
			}
			
		}else if(mogaMove == MOGAMove.Left)
		{
			// Left and Right rotate through 2, 3 and 4 along the bottom row; at index 0 they
			// change nothing.
			if(m_frameIndex == 1)
			{
				warRoom.GamePadSelectMission(true);
			}else if(m_frameIndex == 2)
			{
				m_frameIndex = 4;
			}else if(m_frameIndex == 3)
			{
				m_frameIndex = 2;
			}else if(m_frameIndex == 4)
			{
				m_frameIndex = 3;
			}
			
		}else if(mogaMove == MOGAMove.Right)
		{
			if(m_frameIndex == 1)
			{
				warRoom.GamePadSelectMission(false);
			}else if(m_frameIndex == 2)
			{
				m_frameIndex = 3;
			}else if(m_frameIndex == 3)
			{
				m_frameIndex = 4;
			}else if(m_frameIndex == 4)
			{
				m_frameIndex = 2;
			}
		}
		
		RefreshFrame();
		
	}
}
