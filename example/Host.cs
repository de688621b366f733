/*
 * Host example: does the engine's and the player's part. It sets the persistent data folder (the
 * second argument, default PersistentData), loads the PlayerSelect scene and starts the Game, then
 * plays the moves of a text file (the first argument), one a line; README.md lists the moves.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GraphoGame.adaptation;
using GraphoGame.game;
using GraphoGame.ingame;
using GraphoGame.levels;
using GraphoGame.player;
using GraphoGame.player.alerts;
using GraphoGame.user;

public static class Host {
	static BaseTrialGame module;

	public static void Main( string[] args ) {
		Start( args.Length > 1 ? args[1] : "PersistentData" );
		foreach ( string line in File.ReadAllLines( args[0] ) ) {
			if ( line.Trim().Length > 0 && !line.TrimStart().StartsWith( "#" ) )
				Move( line );
		}
	}

	public static void Start( string persistentDataPath ) {
		Application.persistentDataPath = Path.GetFullPath( persistentDataPath );
		SceneManager.LoadScene( SceneName.PlayerSelect.ToString() );
		new GameObject( "Game" ).AddComponent<Game>();
	}

	public static void Move( string line ) {
		Console.WriteLine( "> " + line );
		var words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		switch ( words[0] ) {
		case "user":
			UserHandler.Instance.CurrentUser = new User { UserID = long.Parse( words[1] ) };
			break;
		case "player":
			PlayerHandler.SelectPlayer( words[1] == "-" ? null : new Player( long.Parse( words[1] ), words[2] ) );
			break;
		case "scene":
			Game.Instance.LoadScene( Enum.Parse<SceneName>( words[1] ) );
			break;
		case "level":
			module = new GameObject( words[1] ).AddComponent<BaseTrialGame>();
			if ( words.Length > 3 ) {
				module.trialTimeLimit = Number( words[2] );
				module.levelTimeLimit = Number( words[3] );
			}
			GameHandler.Instance.StartLevel( new GameLevel { FullName = words[1] } );
			break;
		case "trial":
			var trial = new Trial { contentType = Enum.Parse<TrialContentType>( words[1] ), ItemCase = Enum.Parse<ItemCase>( words[2] ), practiceTrial = words[3] == "practice" };
			module.StartTrial( trial, words.Skip( trial.practiceTrial ? 4 : 3 ).Select( Item ).ToList() );
			break;
		case "select":
			module.SelectItem( module.trialBehaviour.activeTrialItems.First( item => item.name == words[1] ) );
			break;
		case "wait":
			Thread.Sleep( TimeSpan.FromSeconds( Number( words[1] ) ) );
			module.gameObject.SendMessage( "Update" );
			break;
		case "pause":
		case "resume":
			Game.Instance.gameObject.SendMessage( "OnApplicationPause", words[0] == "pause" );
			break;
		case "end":
			module.EndLevel( Enum.Parse<LevelResult>( words[1] ) );
			break;
		case "quit":
			Game.Instance.gameObject.SendMessage( "OnApplicationQuit" );
			break;
		case "alerts":
			var alerts = PlayerHandler.CurrentPlayer.Alerts.alerts;
			Console.WriteLine( alerts.Count + " alerts" );
			foreach ( var alert in alerts )
				Console.WriteLine( alert.Key + "  " + alert.Value.AlertLevel + "  " + ( alert.Value as DetailedAlert )?.AdditionalInfo );
			break;
		case "letters":
			var letterAlert = new LetterMistakesAlert();
			foreach ( string word in words.Skip( 1 ) ) {
				var parts = word.Split( ':' );
				letterAlert.Mistakes.Add( new LetterMistakesAlert.LetterMistake { letter = parts[0], mistake = parts[1], wrongPercentage = Number( parts[2] ) } );
			}
			var view = BuildLetterView();
			view.SetIcon( new Sprite(), Color.red );
			view.PopulateWithAlert( letterAlert );
			var area = view.transform.GetChild( 0 );
			for ( int i = 0; i < area.childCount; ++i ) {
				var pair = area.GetChild( i ).GetComponent<LetterMistakePair>();
				Console.WriteLine( pair.letterText.text + "  " + pair.percentageText.text + "  " + pair.ballImage.color );
			}
			break;
		default:
			throw new ArgumentException( "Unknown move: " + line );
		}
	}

	/// <summary>
	/// ITEM is name[=text][*], where * marks a target.
	/// </summary>
	static TrialItem Item( string word ) {
		var parts = word.TrimEnd( '*' ).Split( '=' );
		return new TrialItem { name = parts[0], RichText = parts[parts.Length - 1], isTarget = word.EndsWith( "*" ), loggingName = parts[0] };
	}

	static float Number( string word ) {
		return float.Parse( word, CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// Lays the letter-mistakes view out as its prefab would be: its first child is the mistakes
	/// area, whose one child, the template, carries a LetterMistakePair with a ball, the letters and
	/// a percentage; its second child is the icon. The serialized fields are set as the engine sets
	/// them when it loads the prefab.
	/// </summary>
	public static LetterMistakeAlertBehaviour BuildLetterView() {
		var view = new GameObject( "LetterMistakeAlert" ).AddComponent<LetterMistakeAlertBehaviour>();
		var area = Child<RectTransform>( view.gameObject, "Mistakes" );
		var template = Child<LetterMistakePair>( area.gameObject, "Template" );
		template.ballImage = Child<Image>( template.gameObject, "Ball" );
		template.letterText = Child<Text>( template.gameObject, "Letters" );
		template.percentageText = Child<TextMeshProUGUI>( template.gameObject, "Percentage" );
		Serialize( view, "icon", Child<Image>( view.gameObject, "Icon" ) );
		Serialize( view, "mistakesArea", area );
		Serialize( view, "severityColorCurve", AnimationCurve.Linear( 0f, 0f, 1f, 1f ) );
		return view;
	}

	static T Child<T>( GameObject parent, string name ) where T : Component, new() {
		var child = new GameObject( name ).AddComponent<T>();
		child.transform.SetParent( parent.transform, false );
		return child;
	}

	static void Serialize( LetterMistakeAlertBehaviour view, string field, object value ) {
		typeof( LetterMistakeAlertBehaviour ).GetField( field, BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( view, value );
	}
}
