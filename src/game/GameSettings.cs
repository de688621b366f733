/*
 * The game's settings: whether logs are sent to the log server, and the launch configuration read
 * once from launchconfig.json in the streaming assets folder.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace GraphoGame.game {
	public static class GameSettings {
		public static bool SendLogs = true;
		public static bool useServers = true;
		public static bool SendLogsAfterEachLevel = true;
	}

	public class LaunchConfig {
		static LaunchConfig instance;

		public static LaunchConfig Instance {
			get {
				if ( instance == null )
					instance = JsonConvert.DeserializeObject<LaunchConfig>( File.ReadAllText( Path.Combine( Application.streamingAssetsPath, "launchconfig.json" ) ) );
				return instance;
			}
		}

		public class ServerSettings {
			public string url;
		}

		public int gameID;

		/// <summary>
		/// Null when the game has no log server.
		/// </summary>
		public ServerSettings LogServerSettings;
	}
}
