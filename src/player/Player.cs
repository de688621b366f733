/*
 * A player (a child) with the mini logs of the levels played, the alerts for the adults who follow
 * the play, and an overview of the progress. The mini logs are kept in
 * persistentDataPath/minilogs/PLAYERID.bin, one length-prefixed protobuf record after another.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;
using GraphoGame.player.alerts;
using GraphoGame.player.stats;
using Protog = GraphoGame.Protobuf.Logging;

namespace GraphoGame.player {
	public class Player {
		public long playerID;
		public string ResearchCode;
		public PlayerMiniLogs MiniLogs;
		public PlayerAlerts Alerts = new PlayerAlerts();
		public ProgressOverview progressOverview = new ProgressOverview();

		public Player( long playerID, string researchCode ) {
			this.playerID = playerID;
			ResearchCode = researchCode;
			MiniLogs = new PlayerMiniLogs( playerID );
		}
	}

	public class PlayerMiniLogs {
		public List<Protog.ProtoMiniLog> logs = new List<Protog.ProtoMiniLog>();
		readonly string file;

		public PlayerMiniLogs( long playerID ) {
			file = Path.Combine( Application.persistentDataPath, "minilogs", playerID + ".bin" );
			if ( File.Exists( file ) ) {
				using ( var stream = File.OpenRead( file ) )
					logs.AddRange( Serializer.DeserializeItems<Protog.ProtoMiniLog>( stream, PrefixStyle.Base128, 1 ) );
			}
		}

		/// <summary>
		/// Adds the log; with saveToDisk it is also appended to the player's file.
		/// </summary>
		public void SaveMiniLog( Protog.ProtoMiniLog log, bool saveToDisk ) {
			logs.Add( log );
			if ( saveToDisk ) {
				Directory.CreateDirectory( Path.GetDirectoryName( file ) );
				using ( var stream = new FileStream( file, FileMode.Append ) )
					Serializer.SerializeWithLengthPrefix( stream, log, PrefixStyle.Base128, 1 );
			}
		}
	}
}
