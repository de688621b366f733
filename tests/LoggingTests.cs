/*
 * Tests of the session log, the level log, the logging calls of other game code, the mini
 * log and the upload, played through Game, GameHandler and BaseTrialGame as the example joins them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;
using GraphoGame.connection;
using GraphoGame.game;
using GraphoGame.game.Logging;
using GraphoGame.player;
using GraphoGame.user;
using static TestHost;

/// <summary>
/// All tests run one at a time in one shared game, each with its own player ID; most begin with
/// player - and scene PlayerSelect before choosing their player.
/// </summary>
public class LoggingTests {
	[Fact]
	public void SessionLogRecordsScenesPausesAndQuitAndIsSavedAtEachSceneEnd() {
		Play( "player -", "scene PlayerSelect", "player 101 R", "scene LevelMap", "pause", "resume", "scene Level" );
		// The log begins at LevelMap, after the player was chosen; Level's start is not in it yet,
		// because the file read here was saved when LevelMap ended.
		Assert.Equal( "SceneStart PauseStart PauseEnd SceneEnd", Types( SessionLog( 101 ) ) );

		// Quitting ends the Level scene, which adds its SceneStart and SceneEnd, and then adds
		// Quit.
		Play( "quit" );
		var log = SessionLog( 101 );
		Assert.Equal( "SceneStart PauseStart PauseEnd SceneEnd SceneStart SceneEnd Quit", Types( log ) );
		Assert.Equal( "scene=LevelMap", Parameters( log["events"][0] ) );
		Assert.Equal( "R", ( string )log["additionalInfo"] );
	}

	[Fact]
	public void LevelLogRecordsTrialsTimeOutsAndResultAndIsNamedInTheSessionLog() {
		// A * marks a target, and katto=kat-to gives the item katto the text kat-to; the two waits
		// end the second trial and then the level by time-out.
		Play( "player -", "scene PlayerSelect", "player 102 R", "scene Level", "level L1 0.2 1",
			"trial Word LowerCase practice kato* katto=kat-to", "select katto", "select kato",
			"trial Letter UpperCase A* O", "wait 0.4", "wait 1", "quit" );
		var log = LevelLog( 102 );
		Assert.Equal( "Level", ( string )log["type"] );
		Assert.Equal( "LevelStart Trial Trial LevelTimeOut LevelEnd", Types( log ) );
		var trial = log["events"][1];
		Assert.Equal( "contentType=Word itemCase=LowerCase practiceTrial=True", Parameters( trial ) );
		// kato has no text, hence the double space.
		Assert.Equal( "kato True  katto False kat-to", string.Join( " ", trial["trialLogItems"].Select( i => i["name"] + " " + i["target"] + " " + i["text"] ) ) );
		Assert.Equal( "ItemsClickable ItemSelected ItemSelected ItemsStopClickable TrialEnd", Types( trial ) );
		// The first, wrong pick is logged with correct=False, and the trial ends Wrong even though
		// the second pick was right.
		Assert.Equal( "item=katto correct=False", Parameters( trial["trialEvents"][1] ) );
		Assert.Equal( "result=Wrong", Parameters( trial["trialEvents"][4] ) );
		Assert.Equal( "ItemsClickable TrialTimeOut ItemsStopClickable TrialEnd", Types( log["events"][2] ) );
		Assert.Equal( "LevelResult=Failed", Parameters( log["events"][4] ) );
	}

	[Fact]
	public void QuitInsideALevelRecordsQuitWithAppQuit() {
		Play( "player -", "scene PlayerSelect", "player 103 R", "scene Level", "level L2", "trial Letter UpperCase A* O", "quit" );
		var log = LevelLog( 103 );
		Assert.Equal( "LevelStart Trial LevelEnd Quit", Types( log ) );
		// A quit in mid-level writes LevelEnd with both a result and an end type, then Quit, and
		// still sets endTime.
		Assert.Equal( "LevelResult=Quit LevelEndType=AppQuit", Parameters( log["events"][2] ) );
		Assert.NotEqual( 0, ( long )log["endTime"] );
	}

	[Fact]
	public void LoggingCallsAreDroppedOutsideASessionOrLevel() {
		var logger = GameLogger.instance;
		Play( "player -", "scene PlayerSelect" );
		// With no session open, each logging call below is dropped and AddLevelEventParameter
		// returns false.
		Assert.False( logger.IsSessionActive() );
		logger.LogSessionEvent( GameLogEventType.Quit );
		logger.LogLevelEvent( GameLogEventType.LevelTimeOut );
		logger.LogTrialEvent( GameLogEventType.TrialTimeOut );
		Assert.False( logger.AddLevelEventParameter( GameLogEventType.LevelStart, new LogEventParameter( "late", 1 ) ) );

		// The session opened here by hand is the one the later moves write into, as the event list
		// checked at the end shows.
		var created = logger.CreateSession( 7, new Player( 104, "R" ) );
		Assert.True( logger.IsSessionActive() );
		logger.LogSessionEvent( GameLogEventType.PauseStart, new LogEventParameter( "cause", "menu" ) );

		Play( "player 104 R", "scene Level" );
		// No level has started yet, so this LevelTimeOut is dropped; the level log holds only the
		// one logged after the trial.
		logger.LogLevelEvent( GameLogEventType.LevelTimeOut );
		Play( "level L3", "trial Word LowerCase kato* katto" );
		logger.LogTrialParameters( new LogEventParameter( "hint", "shown" ) );
		logger.LogTrialEvent( GameLogEventType.TrialTimeOut, new List<LogEventParameter>() );
		logger.LogLevelEvent( GameLogEventType.LevelTimeOut );
		// The parameter lands on the latest LevelTimeOut; with the extra argument 5 the call
		// returns false, and late=2 is never written.
		Assert.True( logger.AddLevelEventParameter( GameLogEventType.LevelTimeOut, new LogEventParameter( "late", 1 ) ) );
		Assert.False( logger.AddLevelEventParameter( GameLogEventType.LevelTimeOut, new LogEventParameter( "late", 2 ), 5 ) );
		Play( "quit" );

		Assert.Equal( "PauseStart SceneEnd SceneStart LevelStart SceneEnd Quit", string.Join( " ", created.events.Select( e => e.type ) ) );
		var level = LevelLog( 104 );
		Assert.Equal( "LevelStart Trial LevelTimeOut LevelEnd Quit", Types( level ) );
		Assert.EndsWith( "hint=shown", Parameters( level["events"][1] ) );
		// A TrialTimeOut logged by hand does not close the trial: unlike the timed-out trial of
		// the earlier test, no ItemsStopClickable or TrialEnd follows.
		Assert.Equal( "ItemsClickable TrialTimeOut", Types( level["events"][1] ) );
		Assert.Equal( "late=1", Parameters( level["events"][2] ) );
	}

	[Fact]
	public void MiniLogIsSavedWithThePlayerAndKeepsAnswersUpToTheFirstWrongOne() {
		Play( "player -", "scene PlayerSelect", "player 105 R", "scene Level", "level L4",
			"trial Word LowerCase ka* ko* ku", "select ka", "select ku", "select ko",
			"trial Word LowerCase kato* katto", "pause", "resume", "select kato", "end Passed", "quit" );
		var log = new Player( 105, "R" ).MiniLogs.logs.Single();
		Assert.Equal( "L4", log.levelName );
		// After the wrong pick ku, no further answers are kept, so ko never appears; targets and
		// answers are joined with |.
		Assert.Equal( "ka|ko ka|ku False", log.trials[0].target + " " + log.trials[0].answer + " " + log.trials[0].answerWasCorrect );
		Assert.Equal( "kato kato True", log.trials[1].target + " " + log.trials[1].answer + " " + log.trials[1].answerWasCorrect );
		// The pause in the second trial counts as pauseTime, and the level time is at least the
		// sum of the trial times.
		Assert.True( log.trials[1].pauseTime > 0 && log.levelTime >= log.GetTotalTrialTime() );
	}

	[Fact]
	public void LogsAreUploadedAfterALevel() {
		// Binding to port 0 gets a free port from the system, which is then released for the
		// server process to take.
		var listener = new TcpListener( IPAddress.Loopback, 0 );
		listener.Start();
		int port = ( ( IPEndPoint )listener.LocalEndpoint ).Port;
		listener.Stop();
		string folder = Path.Combine( Path.GetTempPath(), "game-tests-server-" + port );
		var server = Process.Start( new ProcessStartInfo( "dotnet", $"LogServer.dll http://127.0.0.1:{port}/ {folder}" ) { RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory } );
		try {
			// Waits for the server's first output line, which it writes once it is listening.
			server.StandardOutput.ReadLine();
			LaunchConfig.Instance.LogServerSettings.url = $"http://127.0.0.1:{port}/";
			GameSettings.SendLogs = true;
			Play( "player -", "scene PlayerSelect", "player 106 R", "scene Level", "level L5", "trial Letter UpperCase A* O", "select A", "end Passed" );
		}
		finally {
			GameSettings.SendLogs = false;
			server.Kill();
		}
		Play( "quit" );
		// The server stored only the level log, under folders 7 and 106, the user and player IDs,
		// as given by the request path.
		Assert.Equal( new[] { LevelLogName( 106 ) }, Directory.GetFiles( Path.Combine( folder, "7", "106" ) ).Select( Path.GetFileName ) );
		// The uploaded level log is no longer among the player's local files.
		Assert.False( Logs( 106 ).Contains( LevelLogName( 106 ) ) );
	}

	[Fact]
	public void UploadToAnUnreachableServerCallsBackWithAnErrorAndKeepsTheFiles() {
		var player = new Player( 107, "R" );
		GameLog.StartLog( GameLogType.Session, 1, 7, 107, "R" ).SaveLocally( false );
		LaunchConfig.Instance.LogServerSettings.url = "http://127.0.0.1:1/";
		var status = GraphoStatusCode.OK;
		LogServer.Instance.SendPlayerLogs( UserHandler.Instance.CurrentUser, player, false, ( result, user, p ) => status = result );
		// The status starts as OK, so this shows that the callback ran with ConnectionFailed
		// before SendPlayerLogs returned.
		Assert.Equal( GraphoStatusCode.ConnectionFailed, status );
		Assert.Single( Logs( 107 ) );
	}
}
