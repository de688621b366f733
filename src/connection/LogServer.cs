/*
 * Client of the game's log server: posts each saved log file of a player to the url of the
 * launch configuration, at USERID/PLAYERID/FILENAME, and tells the caller how it went.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using GraphoGame.game;
using GraphoGame.game.Logging;
using GraphoGame.player;
using GraphoGame.user;

namespace GraphoGame.connection {
	public enum GraphoStatusCode {
		OK,
		ConnectionFailed,
		Refused
	}

	public class LogServer {
		public static LogServer Instance { get; } = new LogServer();

		readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds( 10 ) };

		/// <summary>
		/// Stops at the first file the server does not take. Each file it takes is deleted unless
		/// keepFiles.
		/// </summary>
		public void SendPlayerLogs( User user, Player player, bool keepFiles, Action<GraphoStatusCode, User, Player> callback ) {
			var status = GraphoStatusCode.OK;
			string folder = GameLog.LogFolder( player.playerID );
			var files = Directory.Exists( folder ) ? Directory.GetFiles( folder ) : new string[0];
			var server = new Uri( LaunchConfig.Instance.LogServerSettings.url );
			foreach ( string file in files ) {
				var request = new HttpRequestMessage( HttpMethod.Post, new Uri( server, user.UserID + "/" + player.playerID + "/" + Path.GetFileName( file ) ) );
				request.Content = new ByteArrayContent( File.ReadAllBytes( file ) );
				try {
					if ( !client.Send( request ).IsSuccessStatusCode ) {
						status = GraphoStatusCode.Refused;
						break;
					}
				}
				catch ( Exception e ) when ( e is HttpRequestException || e is TaskCanceledException ) {
					status = GraphoStatusCode.ConnectionFailed;
					break;
				}
				if ( !keepFiles )
					File.Delete( file );
			}
			callback( status, user, player );
		}
	}
}
