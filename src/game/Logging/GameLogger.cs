/*
 * Turns game, scene, player, level and trial events into two GameLog objects: a session log that
 * lives while a player is selected, and a level log for the level being played. SubscribeEvents
 * wires up the global events and then opens a session for the active scene. LevelStarted creates
 * the level log, binds the trial and item events of the BaseTrialGame module to it, and records a
 * LevelStart entry with the level log's file name in the session log. LevelEnded and QuitSession
 * close the logs and set the fields to null. Every logging call checks those fields, so calls made
 * outside a session or level are dropped.
 */
using System.Collections.Generic;
using GraphoGame.player;
using GraphoGame.adaptation;
using GraphoGame.ingame;
using GraphoGame.levels;
using GraphoGame.connection;
using GraphoGame.user;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace GraphoGame.game.Logging {
	/// <summary>
	/// Deals with logging.
	/// </summary>
	public class GameLogger {

		/// <summary>
		/// Null until CreateInstance is called; the setter is private, so only this class assigns
		/// it.
		/// </summary>
		public static GameLogger instance { get; private set; }

		/// <summary>
		/// Repeated calls keep the first instance, so handlers bound by SubscribeEvents are not
		/// lost.
		/// </summary>
		public static void CreateInstance() {
			if ( instance == null )
				instance = new GameLogger();
		}

		public GameLogger() {
		}

		// Subscribe to all the game events
		public void SubscribeEvents() {
			if ( Game.IsDebugBuild )
				Debug.Log( "<color=lightblue>*LOGGER*</color> Subscribing GameLogger events" );

			// Start / End scene events affect playerLog
			Game.Instance.SceneStartedEvent += StartScene;
			Game.Instance.SceneEndedEvent += EndScene;
			Game.Instance.QuitEvent += QuitGame;
			Game.Instance.PauseEvent += PauseGame;

			// Attach to scenes who log stuff

			var ingame = GameHandler.Instance;
			// After these bindings, the active scene is passed to StartScene, so a session opens
			// at once if a player is already selected; with no player selected that call records
			// nothing.
			ingame.LevelStartEvent += LevelStarted;

			// player changed
			PlayerHandler.PlayerChangedEvent += PlayerChanged;

			// start a new session now if we're starting in another scene than the player select
			StartScene( SceneManager.GetActiveScene().name );
		}

		// If player changed, then we need to close this session.
		// But if new player is selected, then we need to start a new session.
		// means current player has quit.
		public void PlayerChanged() {
			// With a player selected outside PlayerSelect, a session is opened; StartSession does
			// nothing if one is already open. Inside PlayerSelect the session is opened later by
			// StartScene. With no player, QuitSession closes the level log and the session log.
			if ( PlayerHandler.IsPlayerSelected ) {
				if ( Game.Instance.CurrentSceneName != SceneName.PlayerSelect ) {
					// new player selected,  and we're not already in the player selection scene
					// we do this transit only when selecting a player, not when quitting.
					// This will start a new gamelog imemdiately 
					StartSession();
				}
			}
			else {
				// quit session
				QuitSession();
			}
		}

		// in ie playerselect we're not having any playerdata yet, but we stil want to create the logvariable
		private GameLog sessionLog;

		/// <summary>
		/// Non-null only from LevelStarted, when a session exists, until LevelEnded or QuitSession;
		/// all trial and level calls below depend on this check.
		/// </summary>
		private GameLog levelLog;

		public void LevelTimeOut() {
			if ( levelLog != null )
				levelLog.LogEvent( GameLogEventType.LevelTimeOut );
		}
		// This is called when a trial is obtained 
		public void TrialActive( Trial activeTrial, List<TrialItem> activeTrialItems ) {
			Debug.Log( "<color=lightblue>*LOGGER*</color> TrialActive" );
			if ( levelLog != null ) {
				levelLog.LogTrialValues( activeTrial, activeTrialItems );
			}
		}

		public void TrialEnding( TrialResult trialResult ) {
			Debug.Log( "<color=lightblue>*LOGGER*</color> TrialEnding" );
			if ( levelLog != null ) {
				levelLog.EndTrial( trialResult );
			}
		}
		public void TrialTimeOut() {
			if ( levelLog != null )
				levelLog.LogTrialEvent( GameLogEventType.TrialTimeOut );
		}

		// Called with ingame.LevelStartEvent OR by itself for nonlevelplay scene
		public void LevelStarted() {
			// Current user and current player are dereferenced without checks, so this overload
			// must only run with both present.
			GameLog newLevelLog = GameLog.StartLog( GameLogType.Level, LaunchConfig.Instance.gameID, UserHandler.Instance.CurrentUser.UserID, PlayerHandler.CurrentPlayer.playerID, PlayerHandler.CurrentPlayer.ResearchCode );
			GameLevel level = GameHandler.Instance.CurrentLevel;
			LevelStarted( newLevelLog, level, true );
		}

		/// <summary>
		/// Without a session log the passed level log is not stored, not started and no events are
		/// bound, so the whole level goes unrecorded.
		/// </summary>
		public void LevelStarted( GameLog levelLog, GameLevel level, bool bindEvents ) {
			if ( sessionLog != null ) {
				Debug.Log( "<color=lightblue>*LOGGER*</color> LevelStarted" );

				this.levelLog = levelLog;

				levelLog.StartLevel( level );

				//*** Bind Level Events Listeners ***

				if ( bindEvents ) {
					// FindModule must return a BaseTrialGame here. The lambdas read activeTrial,
					// activeTrialItems and trialResult when the event fires, not when it is bound.
					// StartTrial, TrialFinished and ItemSelected are bound directly to this
					// levelLog object, so they keep writing to it regardless of the field's later
					// value.
					var gameModule = GameModule.FindModule<BaseTrialGame>();

					gameModule.LevelResultEvent += LevelEnded;
					gameModule.LevelTimeOutEvent += LevelTimeOut;

					// Trial events
					var trialBehaviour = gameModule.trialBehaviour;
					trialBehaviour.trialEvents.ItemsClickableEvent += TrialItemsClickable;
					trialBehaviour.trialEvents.TrialStartingEvent += levelLog.StartTrial;
					trialBehaviour.trialEvents.TrialActiveEvent += () => {
						TrialActive( gameModule.activeTrial, trialBehaviour.activeTrialItems );
					};
					trialBehaviour.trialEvents.TrialEndingEvent += () => {
						TrialEnding( gameModule.trialResult );
					};
					trialBehaviour.trialEvents.TrialTimeOutEvent += TrialTimeOut;
					trialBehaviour.trialEvents.TrialFinishedEvent += levelLog.TrialFinished;

					// Item events
					BaseItemBehaviour itemBehaviour = gameModule.itemBehaviour;
					itemBehaviour.itemEvents.TrialSelectedEvent += levelLog.ItemSelected;
				}

				// add LevelStart event
				sessionLog.LogEvent( GameLogEventType.LevelStart, new LogEventParameter( "LevelLog", levelLog.GetLogFileName() ) );
			}
			else
				Debug.Log( "<color=lightblue>*LOGGER*</color> No session log" );
		}

		/// <summary>
		/// The LevelResult parameter is appended to the caller's own list before EndLevel.
		/// Uploading happens only when SendLogs, useServers, a log server configuration and
		/// SendLogsAfterEachLevel all hold.
		/// </summary>
		public void LevelEnded( LevelResult result, List<LogEventParameter> levelResultParams ) {
			if ( levelLog != null ) {
				levelResultParams.Add( new LogEventParameter( LevelResultParams.ParamKey.LevelResult, result ) );

				levelLog.EndLevel( levelResultParams );
				levelLog.EndLog();
				levelLog = null;

				Debug.Log( "<color=lightblue>*LOGGER*</color> LevelEnded" );
				// Send extra logs, if so desired in the settings
				if ( GameSettings.SendLogs && GameSettings.useServers && LaunchConfig.Instance.LogServerSettings != null && GameSettings.SendLogsAfterEachLevel )
					LogServer.Instance.SendPlayerLogs( UserHandler.Instance.CurrentUser, PlayerHandler.CurrentPlayer, false, LogsSent );
			}

		}
		/// <summary>
		/// The status code is ignored; only debug builds print a message.
		/// </summary>
		void LogsSent( GraphoStatusCode result, User user, Player player ) {
			if ( Game.IsDebugBuild )
				Debug.Log( "<color=lightblue>*LOGGER*</color> Logs sent for player " + player.playerID );
		}


		/// <summary>
		/// Sessions open lazily on the first scene start with a selected player; without one, scene
		/// changes are not recorded.
		/// </summary>
		public void StartScene( string sceneName ) {
			if ( PlayerHandler.IsPlayerSelected ) {
				if ( sessionLog == null ) {
					StartSession();
				}

				// add scene event to the session log
				sessionLog.StartScene( sceneName );
				Debug.Log( "<color=lightblue>*LOGGER*</color> StartScene - " + sceneName );
			}
		}

		public GameLog CreateSession( long userID, Player player ) {
			return CreateSession( userID, player.playerID, player.ResearchCode );
		}

		/// <summary>
		/// Unlike StartSession, this replaces any open session log without ending it.
		/// </summary>
		public GameLog CreateSession( long userID, long playerID, string additionalInfo = "" ) {
			sessionLog = GameLog.StartLog( GameLogType.Session, LaunchConfig.Instance.gameID, userID, playerID, additionalInfo );
			return sessionLog;
		}

		/// <summary>
		/// Saves the session locally on every scene end so the data survives a crash; the session
		/// stays open for the next scene.
		/// </summary>
		public void EndScene() {
			// save the log automatically to the disk on scene transits
			// this is mainly to save it if the game crashes
			if ( sessionLog != null ) {
				Debug.Log( "<color=lightblue>*LOGGER*</color> Save session on scene end" );
				sessionLog.EndScene();
				sessionLog.SaveLocally( true );
			}
		}
		public void StartSession() {
			if ( sessionLog == null ) {
				Debug.Log( "<color=lightblue>*LOGGER*</color> Start new session log" );
				CreateSession( UserHandler.Instance.CurrentUser.UserID, PlayerHandler.CurrentPlayer );
			}

		}
		/// <summary>
		/// Order matters: the scene is closed and the level gets a Quit result with the AppQuit end
		/// type before QuitSession writes Quit and ends both logs. LevelEnded is not called, so no
		/// upload is made on quit.
		/// </summary>
		public void QuitGame() {
			if ( sessionLog != null )
				sessionLog.EndScene();

			if ( levelLog != null ) {
				// need to set result even if game is closed while player is still in a game level
				var quitParms = new List<LogEventParameter>( 2 );
				quitParms.Add( new LogEventParameter( LevelResultParams.ParamKey.LevelResult, LevelResult.Quit ) );
				quitParms.Add( new LogEventParameter( LevelResultParams.ParamKey.LevelEndType, LevelResultParams.LevelEndType.AppQuit ) );
				levelLog.EndLevel( quitParms );
			}

			QuitSession();

		}


		/// <summary>
		/// The level log is ended before the session log. Both fields become null, so later logging
		/// calls do nothing and the next StartScene opens a fresh session.
		/// </summary>
		public void QuitSession() {
			if ( levelLog != null ) {
				Debug.Log( "<color=lightblue>*LOGGER*</color> Save level on quit" );
				levelLog.LogEvent( GameLogEventType.Quit );
				levelLog.EndLog();
				levelLog = null;
			}

			// save the log
			if ( sessionLog != null ) {
				Debug.Log( "<color=lightblue>*LOGGER*</color> End session log" );
				sessionLog.LogEvent( GameLogEventType.Quit );
				sessionLog.EndLog();
				sessionLog = null;
			}
		}


		/// <summary>
		/// The same cause parameter goes to both logs: true writes PauseStart and false writes
		/// PauseEnd.
		/// </summary>
		public void PauseGame( bool pauseStatus, PauseCause cause ) {
			var pauseCause = new LogEventParameter( "cause", cause.ToString() );
			if ( pauseStatus ) {
				if ( sessionLog != null )
					sessionLog.LogEvent( GameLogEventType.PauseStart, pauseCause );
				if ( levelLog != null )
					levelLog.LogEvent( GameLogEventType.PauseStart, pauseCause );
			}
			else {
				if ( sessionLog != null )
					sessionLog.LogEvent( GameLogEventType.PauseEnd, pauseCause );
				if ( levelLog != null )
					levelLog.LogEvent( GameLogEventType.PauseEnd, pauseCause );
			}
		}


		//
		// logging
		//

		public void LogTrialParameters( params LogEventParameter[] parameters ) {
			// The cast picks the IList overload; without it, an array argument would bind back to
			// this params overload and recurse without end.
			LogTrialParameters( (IList<LogEventParameter>)parameters );
		}

		/// <param name="parameters">Parameters to be logged.</param>
		public void LogTrialParameters( IList<LogEventParameter> parameters ) {
			if ( levelLog != null )
				levelLog.LogTrialParameters( parameters );
		}


		/// <summary>
		/// Log inside a trial the event, trial events are sent with the level as all the events in a trial are grouped together
		/// </summary>
		/// <param name="eventType">Event type.</param>
		public void LogTrialEvent( GameLogEventType eventType, params LogEventParameter[] parameters ) {
			if ( levelLog != null )
				levelLog.LogTrialEvent( eventType, parameters );
		}

		/// <summary>
		/// <para>
		/// Log inside a trial the event, trial events are sent with the level as all the events in a trial are grouped together
		/// </para>
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="parameters">params to report</param>
		public void LogTrialEvent( GameLogEventType eventType, List<LogEventParameter> parameters ) {
			if ( levelLog != null )
				levelLog.LogTrialEvent( eventType, parameters );
		}


		/// <summary>
		/// Log a event on this level
		/// </summary>
		/// <param name="eventType">Event type.</param>
		public void LogLevelEvent( GameLogEventType eventType, params LogEventParameter[] parameters ) {
			// The cast selects the IList overload of GameLog.LogEvent for the params array.
			if ( levelLog != null )
				levelLog.LogEvent( eventType, (IList<LogEventParameter>)parameters );
		}

		/// <summary>
		/// Log level event with extra parameters
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="parameters">Parameters.</param>
		public void LogLevelEvent( GameLogEventType eventType, List<LogEventParameter> parameters ) {
			if ( levelLog != null )
				levelLog.LogEvent( eventType, parameters );
		}



		/// <summary>
		/// Add a parameter to a previously logged event
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="eventParam">Event parameter.</param>
		/// <param name="timeStamp">Time stamp.</param>
		public bool AddLevelEventParameter( GameLogEventType eventType, LogEventParameter eventParam, long timeStamp = -1 ) {
			if ( levelLog != null )
				return levelLog.AddParameterToExistingEvent( eventType, eventParam, timeStamp );


			return false;
		}

		/// <summary>
		/// Logs the event.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		public void LogSessionEvent( GameLogEventType eventType, params LogEventParameter[] parameters ) {
			if ( sessionLog != null )
				sessionLog.LogEvent( eventType, (IList<LogEventParameter>)parameters );
		}

		/// <summary>
		/// true records ItemsClickable and false records ItemsStopClickable inside the current
		/// trial.
		/// </summary>
		public void TrialItemsClickable( bool value ) {
			if ( levelLog != null ) {
				var eventType = value ? GameLogEventType.ItemsClickable : GameLogEventType.ItemsStopClickable;
				levelLog.LogTrialEvent( eventType );
			}

		}

		/// <summary>
		/// Determine if there is a started game session where events can be recorded.
		/// </summary>
		/// <returns></returns>
		public bool IsSessionActive() {
			return sessionLog != null;
		}
	}
}
