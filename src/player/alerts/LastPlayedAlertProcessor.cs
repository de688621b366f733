/*
 * Processes nothing per trial or per log; at the end of player data processing it computes the
 * time since the last play and stores a "lastPlayed" alert when that exceeds seven days.
 */
using UnityEngine;
using System;
using GraphoGame.adaptation;
using GraphoGame.player.stats;
using Protog = GraphoGame.Protobuf.Logging;

namespace GraphoGame.player.alerts {
	/// <summary>
	/// Detects if a child has not played for a while, adding an alert.
	/// </summary>
	public class LastPlayedAlertProcessor : IProcessPlayerData {
		public const string alertName = "lastPlayed";

		public void OnPlayerDataProcessBegin(Player player)
		{
			// noop
		}

		public void OnPlayerDataProcessEnd( Player player ) {

			// A year of 2000 or earlier is treated as an unset timestamp.
			if ( player.progressOverview.lastPlayedTimeStamp.Year <= 2000 )
				return; // if not set, don't generate an alert

			var timeSinceLastPlayed = DateTime.UtcNow - player.progressOverview.lastPlayedTimeStamp.ToUniversalTime();

			// For example, 10.6 days gives the text "11" and a low alert, and over 14 days gives a
			// medium alert; exactly 7 days raises none.
			if ( timeSinceLastPlayed.TotalDays > 7 ) // no alerts unless hasn't player for over 7 days
            {
                DetailedAlert alert = new DetailedAlert();
                alert.AdditionalInfo = ((int)Math.Round(timeSinceLastPlayed.TotalDays)).ToString();
			    alert.AlertLevel = PlayerAlertLevel.LowAlert;
			    if(timeSinceLastPlayed.TotalDays > 14)
				    alert.AlertLevel = PlayerAlertLevel.MediumAlert;
			    player.Alerts.SetAlert( alertName, alert );
            }
		}

		public bool OnPlayerDataProcessTrial(Player player, Protog.ProtoMiniLogTrial trial, Protog.ProtoMiniLog log)
		{
			return false;
		}

		public bool OnPlayerDataProcessLog(Player player, Protog.ProtoMiniLog log)
		{
			return false;
		}
		
		public bool OnPlayerDataEndProcessLog(Player player, Protog.ProtoMiniLog log)
		{
			return false;
		}
	}
}
