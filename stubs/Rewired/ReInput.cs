// Stand-in for the Rewired input library: the game only asks for player 0 and keeps it.
namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();
	}

	public class PlayerHelper
	{
		public Player GetPlayer(int playerId) { return new Player(); }
	}

	public class Player
	{
	}
}
