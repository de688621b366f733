/*
 * A log of events kept for one player: a session log or a level log. Trials are GameLogTrial
 * events; between StartTrial and TrialFinished the trial events and parameters go into the open
 * trial. The log is saved as JSON under persistentDataPath/logs/PLAYERID/.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using GraphoGame.adaptation;
using GraphoGame.levels;

namespace GraphoGame.game.Logging {
	public class GameLog {
		public GameLogType type;
		public int gameID;
		public long userID;
		public long playerID;
		public string additionalInfo;
		/// <summary>
		/// Unix times in milliseconds; endTime stays 0 until EndLog.
		/// </summary>
		public long startTime, endTime;
		public List<GameLogEvent> events = new List<GameLogEvent>();

		string fileName;
		GameLogTrial currentTrial;

		public static GameLog StartLog( GameLogType type, int gameID, long userID, long playerID, string additionalInfo ) {
			var log = new GameLog { type = type, gameID = gameID, userID = userID, playerID = playerID, additionalInfo = additionalInfo };
			log.startTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			log.fileName = type + "_" + log.startTime + "_" + Guid.NewGuid().ToString( "N" ) + ".json";
			return log;
		}

		/// <summary>
		/// The folder where the player's logs are saved.
		/// </summary>
		public static string LogFolder( long playerID ) {
			return Path.Combine( Application.persistentDataPath, "logs", playerID.ToString() );
		}

		public string GetLogFileName() {
			return fileName;
		}

		public void LogEvent( GameLogEventType eventType, params LogEventParameter[] parameters ) {
			LogEvent( eventType, ( IList<LogEventParameter> )parameters );
		}

		public void LogEvent( GameLogEventType eventType, IList<LogEventParameter> parameters ) {
			events.Add( new GameLogEvent( eventType, parameters ) );
		}

		public void StartScene( string sceneName ) {
			LogEvent( GameLogEventType.SceneStart, new LogEventParameter( "scene", sceneName ) );
		}

		public void EndScene() {
			LogEvent( GameLogEventType.SceneEnd );
		}

		public void StartLevel( GameLevel level ) {
			LogEvent( GameLogEventType.LevelStart, new LogEventParameter( "level", level.FullName ) );
		}

		public void EndLevel( List<LogEventParameter> levelResultParams ) {
			LogEvent( GameLogEventType.LevelEnd, levelResultParams );
		}

		public void StartTrial() {
			currentTrial = new GameLogTrial();
			events.Add( currentTrial );
		}

		public void LogTrialValues( Trial trial, List<TrialItem> trialItems ) {
			currentTrial.LogTrialValues( trial, trialItems );
		}

		/// <summary>
		/// Dropped when no trial is open.
		/// </summary>
		public void LogTrialEvent( GameLogEventType eventType, params LogEventParameter[] parameters ) {
			LogTrialEvent( eventType, ( IList<LogEventParameter> )parameters );
		}

		public void LogTrialEvent( GameLogEventType eventType, IList<LogEventParameter> parameters ) {
			currentTrial?.trialEvents.Add( new GameLogEvent( eventType, parameters ) );
		}

		public void LogTrialParameters( IList<LogEventParameter> parameters ) {
			currentTrial?.parameters.AddRange( parameters );
		}

		public void ItemSelected( string item, bool correct ) {
			LogTrialEvent( GameLogEventType.ItemSelected, new LogEventParameter( "item", item ), new LogEventParameter( "correct", correct ) );
		}

		public void EndTrial( TrialResult result ) {
			LogTrialEvent( GameLogEventType.TrialEnd, new LogEventParameter( "result", result ) );
		}

		public void TrialFinished() {
			currentTrial = null;
		}

		/// <summary>
		/// Adds the parameter to the newest event of the type, with that time stamp unless it is -1.
		/// </summary>
		public bool AddParameterToExistingEvent( GameLogEventType eventType, LogEventParameter parameter, long timeStamp ) {
			for ( int i = events.Count - 1; i >= 0; --i ) {
				if ( events[i].type == eventType && ( timeStamp == -1 || events[i].timeStamp == timeStamp ) ) {
					events[i].parameters.Add( parameter );
					return true;
				}
			}
			return false;
		}

		public void SaveLocally( bool indented ) {
			string folder = LogFolder( playerID );
			Directory.CreateDirectory( folder );
			File.WriteAllText( Path.Combine( folder, fileName ), JsonConvert.SerializeObject( this, indented ? Formatting.Indented : Formatting.None, new StringEnumConverter() ) );
		}

		public void EndLog() {
			endTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			SaveLocally( true );
		}
	}
}
