/*
 * Handles gamepad input for the pause menu while it is active and the pad is connected. Start or B
 * resume. Up and Down move the frame. A runs resume, restart, settings or menu for indices 0 to 3.
 */
using UnityEngine;

public class MOGAPause : MOGABase {
	
	//4.步校界面暂停，要可以返回
	
	protected override void Update()
	{
		base.Update();
		//在初始化完成前，或者切换场景时update
		if(!isUpdate)
		{
			return;
		}
		
		mogaGamePad.Update();
		if(!mogaGamePad.GetConnection())
		{
			return;
		}
		
		// While the gamepad settings screen is active, input goes only to
		// Config.GamePadSettingUpdate and the pause menu ignores it.
		if(PlayUI.isGamePadSettingUpdate)
		{
			Config.GetInstance().GamePadSettingUpdate();
			return;
		}
		
		// Each check stands alone, so several presses in the same frame all take effect.
		if (mogaGamePad.GetKey(MOGAKeyCode.Start)||mogaGamePad.GetKey(MOGAKeyCode.B)) {
			
			playUI.PauseCallBackResume();
		}
		
		if (mogaGamePad.GetKey(MOGAKeyCode.Up)) {
			
			playUI.mogaPauseUI.MoveFrame(MOGAMove.Up);
		}
		
		if (mogaGamePad.GetKey(MOGAKeyCode.Down)) {
			
			playUI.mogaPauseUI.MoveFrame(MOGAMove.Down);
		}	
		
		if (mogaGamePad.GetKey(MOGAKeyCode.A)) {
			
			if (playUI.mogaPauseUI.frameIndex == 0) {
			
				playUI.PauseCallBackResume();
				
			}else if (playUI.mogaPauseUI.frameIndex == 1) {
				
				playUI.PauseCallBackRestart();
				
			}else if (playUI.mogaPauseUI.frameIndex == 2) {
				
				playUI.PauseCallBackSettings();
				
			}else if (playUI.mogaPauseUI.frameIndex == 3) {
				
				playUI.PauseCallBackMenu();
			}
			
		}	
	}
	
}
