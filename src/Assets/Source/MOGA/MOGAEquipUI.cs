/*
 * Selection frame for 23 equipment slots inside a scrolling panel. Up and Down step the index and
 * wrap around, and each refresh scrolls equipDragPanel toward the chosen slot. The top-secret
 * unlock read in InitData decides which slots Up and Down can reach.
 */
using UnityEngine;

public class MOGAEquipUI : MOGABaseUI {
	
	//3.把步校和查看所有武器整合到一个界面watch中。并且做到这个界面的scrollbar和此界面移动时同步
	
	public KWPanel equipDragPanel;

	public bool isOpenTopSecret;
	
	protected override void InitData()
	{
		base.InitData();
		
		m_frameIndex = 0;
		maxButtonNum = 23;
		framePositions = new Vector2[maxButtonNum];
		frameSizes = new Vector2[maxButtonNum];
		
		isOpenTopSecret = Config.GetInstance().m_topSecretUnlocked;
	}
	
	public override void GenerateFrame()
	{
		
		base.GenerateFrame();
		
		equipDragPanel.AddWidget(_framePanel,3);
		
	}
	
	public void DeleteFrame()
	{
		equipDragPanel.RemoveWidget(_framePanel);
	}
	
	public override void RefreshFrame()
	{
		base.RefreshFrame();
		
		// Scroll y is the negated slot y minus 40 for each slot past index 4: index 6 at slot y
		// -300 gives 300 - 80 = 220.
		equipDragPanel.localPosition = new Vector2(Screen.width / 2, (float)-framePositions[frameIndex].y - (frameIndex - 4) * 40);
		
	}
	
	public override void MoveFrame(MOGAMove mogaMove)
	{
		base.MoveFrame(mogaMove);
		
		if( mogaMove == MOGAMove.Up)
		{
			
			//向上移动，和当前下标大小有关，当继续减少1没有角标为负数时
			
			if(isOpenTopSecret)
			{
				// Unlocked: indices 0 to 21 form the cycle, and Up from 0 wraps to 21.
				if((--m_frameIndex) < 0)
				{
					m_frameIndex = 21;
				}
			}else{
				
				// Locked: 22 comes straight after 17 in both directions, so 18 to 21 are skipped,
				// and Up from 0 wraps to 22.
				if (m_frameIndex == 22)
				{
					m_frameIndex = 17;
				}else{
					
					if ((--m_frameIndex) < 0) {

						m_frameIndex = 22;
					}
				}
			}
		}
		
		else if(mogaMove == MOGAMove.Down)
		{
			
			//向下移动，和当前下标大小有关，当继续增加1没有角标越界时，零
			
			if(isOpenTopSecret)
			{
				
				if((++m_frameIndex) > 21)
				{
					m_frameIndex = 0;
				}
				
			}else{
				
				if (m_frameIndex == 17)
				{
					m_frameIndex = 22;
				}else{
					
					if ((++m_frameIndex) > 22) {
						
						m_frameIndex = 0;
					}
				}
				
			}
		}
		
		RefreshFrame();
	}
}
