// Stand-in for the publisher's "more games" service (Solneno.MoregameManager), which shows
// the publisher's other games: showing the page only logs.
using UnityEngine;

namespace Solneno
{
	public class MoregameManager
	{
		public void ShowMoreGame()
		{
			Debug.Log("MoreGames: would show the publisher's more-games page");
		}
	}
}
