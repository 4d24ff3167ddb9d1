/*
 * Declares callback delegates for a turn-based match and a received invitation, each with an auto
 * flag.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
		public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
namespace GooglePlayGames.BasicApi
{
		public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
