/*
 * What the processing of a player's saved data calls, and the overview of progress it fills.
 */
using System;
using Protog = GraphoGame.Protobuf.Logging;

namespace GraphoGame.player.stats {
	public class ProgressOverview {
		/// <summary>
		/// UTC start of the newest mini log.
		/// </summary>
		public DateTime lastPlayedTimeStamp;
	}

	/// <summary>
	/// Called by the processing of a player's mini logs, which does not use the returned values.
	/// </summary>
	public interface IProcessPlayerData {
		void OnPlayerDataProcessBegin( Player player );
		bool OnPlayerDataProcessLog( Player player, Protog.ProtoMiniLog log );
		bool OnPlayerDataProcessTrial( Player player, Protog.ProtoMiniLogTrial trial, Protog.ProtoMiniLog log );
		bool OnPlayerDataEndProcessLog( Player player, Protog.ProtoMiniLog log );
		void OnPlayerDataProcessEnd( Player player );
	}
}
