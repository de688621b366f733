/*
 * Keeps the selected player. Selecting one runs the alert processors over its saved mini logs
 * before the listeners are told of the change.
 */
using System;
using System.Linq;
using GraphoGame.player.alerts;
using GraphoGame.player.stats;

namespace GraphoGame.player {
	public static class PlayerHandler {
		public static Player CurrentPlayer { get; private set; }
		public static bool IsPlayerSelected { get { return CurrentPlayer != null; } }
		public static event Action PlayerChangedEvent;

		/// <summary>
		/// Null deselects the player.
		/// </summary>
		public static void SelectPlayer( Player player ) {
			CurrentPlayer = player;
			if ( player != null )
				ProcessPlayerData( player, new LastPlayedAlertProcessor(), new AuditoryDurationAlertProcessor() );
			PlayerChangedEvent?.Invoke();
		}

		/// <summary>
		/// Each processor sees every mini log, oldest first, and each of its trials; the last played
		/// time is set before the processors end.
		/// </summary>
		static void ProcessPlayerData( Player player, params IProcessPlayerData[] processors ) {
			var logs = player.MiniLogs.logs;
			if ( logs.Count > 0 )
				player.progressOverview.lastPlayedTimeStamp = DateTimeOffset.FromUnixTimeSeconds( logs.Max( log => log.startDate ) ).UtcDateTime;

			foreach ( var processor in processors ) {
				processor.OnPlayerDataProcessBegin( player );
				foreach ( var log in logs ) {
					processor.OnPlayerDataProcessLog( player, log );
					foreach ( var trial in log.trials )
						processor.OnPlayerDataProcessTrial( player, trial, log );
					processor.OnPlayerDataEndProcessLog( player, log );
				}
				processor.OnPlayerDataProcessEnd( player );
			}
		}
	}
}
