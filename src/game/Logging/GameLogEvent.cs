/*
 * One entry of a GameLog: its type, when it happened and its parameters, each a name and a value
 * kept as text.
 */
using System;
using System.Collections.Generic;

namespace GraphoGame.game.Logging {
	public enum GameLogType {
		Session,
		Level
	}

	public enum GameLogEventType {
		SceneStart,
		SceneEnd,
		PauseStart,
		PauseEnd,
		Quit,
		LevelStart,
		LevelEnd,
		LevelTimeOut,
		Trial,
		TrialTimeOut,
		TrialEnd,
		ItemsClickable,
		ItemsStopClickable,
		ItemSelected
	}

	public class LogEventParameter {
		public string name;
		public string value;

		public LogEventParameter( string name, object value ) {
			this.name = name;
			this.value = value?.ToString();
		}
	}

	public class GameLogEvent {
		public GameLogEventType type;
		/// <summary>
		/// Unix time in milliseconds.
		/// </summary>
		public long timeStamp;
		public List<LogEventParameter> parameters;

		public GameLogEvent( GameLogEventType type, IList<LogEventParameter> parameters ) {
			this.type = type;
			timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if ( parameters != null )
				this.parameters = new List<LogEventParameter>( parameters );
		}
	}
}
