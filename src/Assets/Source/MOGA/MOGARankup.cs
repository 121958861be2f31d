/*
 * While active and not in upgradable mode, pressing the pad's A button confirms the rank-up.
 */
using UnityEngine;

public class MOGARankup : MOGABase {
	
	//因为此界面的类型有限，此类也被用于远征结果确定界面，所以在调用playUI时，要进行判断。
	
	public bool isUpgradableUpdate;
	
	
	//5.用pad的OK来进行markbutton的“跳过”
	
	protected override void Update()
	{
		base.Update();
		//在初始化完成前，或者切换场景时update
		if(!isUpdate || isUpgradableUpdate)
		{
			return;
		}
		
		mogaGamePad.Update();
		if(!mogaGamePad.GetConnection())
		{
			return;
		}
		
		// True only in the press frame, so holding A confirms once.
		if (mogaGamePad.GetKey(MOGAKeyCode.A)) {
			
			playUI.RankupCallBackOk();
			
		}
	}
}
