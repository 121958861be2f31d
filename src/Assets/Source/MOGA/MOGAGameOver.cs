/*
 * Reads the gamepad while the game-over panel is active and connected. Left and Right move the
 * frame, and A runs the menu action at index 0 or retry at index 1.
 */
using UnityEngine;

public class MOGAGameOver : MOGABase {
	
	protected override void Update()
	{
		base.Update();
		
		if(!isUpdate)
		{
			return;
		}
		
		// The pad is read at most once per frame, so other scripts calling Update in the same
		// frame see the same presses.
		mogaGamePad.Update();
		if(!mogaGamePad.GetConnection())
		{
			return;
		}
		
		if (mogaGamePad.GetKey(MOGAKeyCode.Left)) {
			
			playUI.mogaGameOverUI.MoveFrame(MOGAMove.Left);
		}
		
		if (mogaGamePad.GetKey(MOGAKeyCode.Right)) {
			
			playUI.mogaGameOverUI.MoveFrame(MOGAMove.Right);
		}	
		
		if (mogaGamePad.GetKey(MOGAKeyCode.A)) {
			
			if (playUI.mogaGameOverUI.frameIndex == 0) {
				
				playUI.GameOverCallBackMenu();
				
			}else if (playUI.mogaGameOverUI.frameIndex == 1) {
				
				playUI.GameOverCallBackRetry();
			}
			
		}	
	}
	
}
