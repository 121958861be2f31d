using System.Linq;
using UnityEngine;
using Xunit;

public class GamePadTests
{
	[Fact]
	public void MainMenuFrameMovesAndAOpensTheChosenButton()
	{
		var run = new Run("Start").Frames(3, "1 pad connect pocket", "3 draws");
		// the key diagram of the connected pad shows until A closes it
		Assert.True(run.Drawn("Image960/MainMenu/MOGA-Pocket"));
		float missionX = run.Draw("Image960/GamePad/cornerSmall").rect.x;
		run.Frames(6, "1 pad A", "3 pad Right", "5 draws");
		Assert.False(run.Drawn("Image960/MainMenu/MOGA-Pocket"));
		Assert.True(run.Draw("Image960/GamePad/cornerSmall").rect.x > missionX);
		run.Frames(3, "1 pad A");
		Assert.True(Config.GetInstance().endlessMode);
		Assert.True(run.Logged("LoadLevel WarRoom"));
	}

	[Fact]
	public void PadKeysArePressedForOneFrameAndHeldUntilReleased()
	{
		new Run(null);
		MOGAGamePad pad = MOGAGamePad.Instance;
		MOGAController.Instance.Connect(1);
		MOGAController.Instance.Press((int)MOGAKeyCode.B);
		StandIn.RunFrame();
		pad.Update();
		Assert.Equal(2, pad.GetPadVersion());
		pad.Update();	// a second read in the same frame keeps the press
		Assert.True(pad.GetKey(MOGAKeyCode.B) && pad.GetKeyDown(MOGAKeyCode.B));
		StandIn.RunFrame();
		pad.Update();
		Assert.False(pad.GetKey(MOGAKeyCode.B) || pad.GetKeyDown(MOGAKeyCode.B));
		Assert.True(pad.GetKeyUp(MOGAKeyCode.B));
		MOGAController.Instance.Hold((int)MOGAKeyCode.A, true);
		StandIn.RunFrame(); pad.Update();
		StandIn.RunFrame(); pad.Update();
		Assert.True(pad.GetKeyDown(MOGAKeyCode.A) && !pad.GetKey(MOGAKeyCode.A));
		MOGAController.Instance.Disconnect();
		StandIn.RunFrame(); pad.Update();
		Assert.False(pad.GetConnection() || pad.GetKeyDown(MOGAKeyCode.A));
	}
}
