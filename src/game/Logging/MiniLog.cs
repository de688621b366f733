/*
 * Builds a compact protobuf record of one level. StartLog creates it with the start time and level
 * name. StartTrial opens a trial record with its target names, PlayerSelectedAnswer records
 * answers, and TrialFinished stores the trial's times and appends it. EndLevel stores the level
 * time and saves the record into the current player's mini logs. StartLog must come first, and
 * PlayerSelectedAnswer and LogTrialItems need an open trial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using GraphoGame.player;
using GraphoGame.adaptation;
using GraphoGame.levels;
using GraphoGame.ingame;

using Protog = GraphoGame.Protobuf.Logging;


namespace GraphoGame.game.Logging {

	public class MiniLog {
		Protog.ProtoMiniLog miniLog;
		Protog.ProtoMiniLogTrial currentMiniLogTrial;

		// List of all events in the trial so far
		List<MiniLogEvent> trialEvents = new List<MiniLogEvent>();

		enum MiniLogEventType {
			TrialStarted,
			AnswerSelected,
			TrialEnded,
			PauseStarted,
			PauseEnded
		};
		class MiniLogEvent {
			public float timeStamp;
			public MiniLogEventType type;
			public MiniLogEvent( MiniLogEventType type ) {
				timeStamp = Time.realtimeSinceStartup;
				this.type = type;
			}
		}

		public MiniLog()
		{
		}

		public virtual void TrialFinished( TrialResult result, TimeSpan trialTime, TimeSpan trialSelectableTime, TimeSpan pauseTime ) {
			RecordEvent( MiniLogEventType.TrialEnded );
			// Only an open trial is appended, so a second TrialFinished without a new StartTrial
			// adds nothing.
			if ( currentMiniLogTrial != null ) { // should be not null, but check just to make sure
				currentMiniLogTrial.trialTime = ( float )trialTime.TotalSeconds;
				currentMiniLogTrial.trialSelectableTime = ( float )trialSelectableTime.TotalSeconds;
				currentMiniLogTrial.pauseTime = ( float )pauseTime.TotalSeconds;

				miniLog.trials.Add( currentMiniLogTrial );
			}
			currentMiniLogTrial = null;
		}

		public virtual void PlayerSelectedAnswer( string item, TrialResult trialResult, TrialResult trialResultBefore ) {
			// Once a wrong answer has been recorded, later selections in the same trial are
			// ignored, so answer and answerWasCorrect reflect selections up to the first wrong
			// one.
			if ( trialResultBefore == TrialResult.Wrong )
				return; // we can only log evens if there wasn't a wrong answer before


			// Answers outside a trial are an error here, not silently dropped.
			if ( currentMiniLogTrial == null )
				throw new Exception( "No trial being logged!" );

			// if answerWasCorrect was set to false in a previous selection, it should stay that way
			currentMiniLogTrial.answerWasCorrect = trialResult == TrialResult.CorrectOnFirst;

			//the string lets us multiple answers. Needed for highlighting mode, which has multiple answers
			if ( currentMiniLogTrial.answer == null )
				currentMiniLogTrial.answer = item;
			else if ( currentMiniLogTrial.answer != item )
				currentMiniLogTrial.answer += "|" + item;


			RecordEvent( MiniLogEventType.AnswerSelected );
		}
		public virtual void LogTrialItems( IList<TrialItem> trialItems ) {
			StringBuilder strb = new StringBuilder();

			// log items
			for ( int i = 0; i < trialItems.Count; ++i ) {
				TrialItem item = trialItems[i];
				if ( item.isTarget ) {
					if ( strb.Length > 0 )
						strb.Append( "|" );
					strb.Append( item.loggingName );
				}
			}
			// Targets are joined with "|", for example targets "ka" and "ko" give "ka|ko"; with no
			// target the string is empty.
			currentMiniLogTrial.target = strb.ToString();
		}

		public virtual void StartLog( GameLevel level, long startTimeStampUnix ) {
			miniLog = new Protog.ProtoMiniLog();
			miniLog.startDate = startTimeStampUnix;
			miniLog.levelName = level.FullName;

			Debug.Log( "MiniLog startDate " + miniLog.startDate );
		}

		public virtual void StartTrial( Trial trial, List<TrialItem> trialItems ) {
			currentMiniLogTrial = new Protog.ProtoMiniLogTrial();
			trialEvents.Clear();

			RecordEvent( MiniLogEventType.TrialStarted );
			LogTrialItems( trialItems );
		}

		public virtual void EndLevel() {
			// The level time comes from ModuleTime, not from the sum of trial times.
			miniLog.levelTime = ( float )ModuleTime.instance.elapsedModuleTime.TotalSeconds;

			// add to players mini log
			PlayerHandler.CurrentPlayer.MiniLogs.SaveMiniLog( miniLog, true );
		}

		internal float GetLevelTrialTime() {
			return miniLog.GetTotalTrialTime();
		}

		// record timestamps and types of evens that happen inside trials to allow detailed
		// analysis of data from level logs
		void RecordEvent( MiniLogEventType type ) {
			// Events are kept only while a trial is open, which is why TrialFinished records
			// TrialEnded before clearing the trial. Timestamps use realtimeSinceStartup.
			if ( currentMiniLogTrial != null )
				trialEvents.Add( new MiniLogEvent( type ) );
		}
	}
}
