/*
 * While active and connected, a fresh A press answers yes and a fresh B press answers no.
 */
using UnityEngine;

public class MOGAUpgradable : MOGABase {
	
	//6.没有必要非的在商店所有界面按ok来响应“yes”，因为即使按出去了也能回来
	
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
		
		if (mogaGamePad.GetKey(MOGAKeyCode.A)) {
			
			playUI.UpgradableIndicateYes(null);
			
		}	
		
		// Checked separately from A, so pressing A and B together calls both.
		if (mogaGamePad.GetKey(MOGAKeyCode.B)) {
			
			playUI.UpgradableIndicateNo(null);
		}
	}
}
