/*
 * Starts the one Game of the test run the way the example does, in a fresh folder, and reads back
 * what the game saved.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using GraphoGame.game;
using GraphoGame.game.Logging;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

static class TestHost {
	static TestHost() {
		Host.Start( Path.Combine( Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString( "N" ) ) );
		GameSettings.SendLogs = false;
		Host.Move( "user 7" );
	}

	public static void Play( params string[] moves ) {
		foreach ( string move in moves )
			Host.Move( move );
	}

	/// <summary>
	/// The player's saved logs by file name.
	/// </summary>
	public static ILookup<string, JObject> Logs( long playerID ) {
		return Directory.GetFiles( GameLog.LogFolder( playerID ) ).ToLookup( Path.GetFileName, file => JObject.Parse( File.ReadAllText( file ) ) );
	}

	public static JObject SessionLog( long playerID ) {
		return Logs( playerID ).Select( log => log.Single() ).Single( log => !Types( log ).StartsWith( "LevelStart" ) );
	}

	/// <summary>
	/// The file name that the session log's LevelStart gives.
	/// </summary>
	public static string LevelLogName( long playerID ) {
		return ( string )SessionLog( playerID )["events"].Single( e => ( string )e["type"] == "LevelStart" )["parameters"][0]["value"];
	}

	public static JObject LevelLog( long playerID ) {
		return Logs( playerID )[LevelLogName( playerID )].Single();
	}

	/// <summary>
	/// The types of the events, or of the trial events of a trial, separated by spaces.
	/// </summary>
	public static string Types( JToken log ) {
		return string.Join( " ", ( log["events"] ?? log["trialEvents"] ).Select( e => e["type"] ) );
	}

	/// <summary>
	/// The event's parameters as name=value, separated by spaces.
	/// </summary>
	public static string Parameters( JToken e ) {
		return string.Join( " ", e["parameters"].Select( p => p["name"] + "=" + p["value"] ) );
	}
}
