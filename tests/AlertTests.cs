/*
 * Tests of the double-letter and last-played alerts raised when a player with saved mini
 * logs is selected, and the letter-mistakes view laid out as its prefab would be.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GraphoGame.adaptation.dimension;
using GraphoGame.player;
using GraphoGame.player.alerts;
using GraphoGame.Protobuf.Logging;
using static TestHost;

/// <summary>
/// Each test uses its own player ID because all tests share the one game and save folder that
/// TestHost starts, so mini logs saved by one test stay on disk for the next.
/// </summary>
public class AlertTests {
	/// <summary>
	/// Saves one mini log started the given days ago, with a trial for each target:answer (an
	/// answer of - is none), and selects the player anew.
	/// </summary>
	static Dictionary<string, Alert> SelectWithMiniLog( long playerID, double daysAgo, IEnumerable<string> trials ) {
		// Running player - both before the save and after the alerts are read leaves the host in
		// the same state at both ends of the call.
		Play( "player -" );
		// Unix seconds of a start daysAgo days back; a fraction such as 6.9 days moves it by 6.9 ×
		// 86400 seconds, so a test can sit just either side of a day count.
		var log = new ProtoMiniLog { startDate = DateTimeOffset.UtcNow.AddDays( -daysAgo ).ToUnixTimeSeconds() };
		log.trials.AddRange( trials.Select( t => t.Split( ':' ) ).Select( t => new ProtoMiniLogTrial { target = t[0], answer = t[1] == "-" ? null : t[1] } ) );
		// The log is saved through one Player object and a second one with the same ID is
		// selected, so the alerts are built from what was stored.
		new Player( playerID, "R" ).MiniLogs.SaveMiniLog( log, true );
		PlayerHandler.SelectPlayer( new Player( playerID, "R" ) );
		var alerts = PlayerHandler.CurrentPlayer.Alerts.alerts;
		Play( "player -" );
		return alerts;
	}

	static IEnumerable<string> Trials( int count, string trial ) {
		return Enumerable.Repeat( trial, count );
	}

	[Fact]
	public void DoubleLetterAlertListsTheConfusedWords() {
		// 3 kato→katto and 2 tuuli→tuli mistakes among 50 answered trials give 5/50 = 10%, with
		// each confused pair listed once; the log is one day old, so no last-played alert joins
		// it.
		var alerts = SelectWithMiniLog( 201, 1, Trials( 3, "kato:katto" ).Concat( Trials( 2, "tuuli:tuli" ) ).Concat( Trials( 45, "talo:talo" ) ) );
		var alert = ( DetailedAlert )alerts[AuditoryDurationAlertProcessor.ALERT_DOUBLE_LETTER];
		Assert.Equal( "(10%)   kato-katto   tuuli-tuli", alert.AdditionalInfo );
		Assert.Equal( PlayerAlertLevel.LowAlert, alert.AlertLevel );
		Assert.Single( alerts );
	}

	[Fact]
	public void NoDoubleLetterAlertBelowTheSamplesOrAtTheThreshold() {
		// 10 of 49 answered trials; then 10 of 60, but the latest 50 hold 4 (8%).
		Assert.Empty( SelectWithMiniLog( 202, 1, Trials( 10, "kato:katto" ).Concat( Trials( 39, "talo:talo" ) ).Append( "muta:-" ) ) );
		Assert.Empty( SelectWithMiniLog( 203, 1, Trials( 10, "kato:katto" ).Concat( Trials( 46, "talo:talo" ) ).Concat( Trials( 4, "kato:katto" ) ) ) );
	}

	/// <summary>
	/// Subclasses the processor to reach CreateAlert, which takes the mistake share as a fraction,
	/// as the values 0.15 to 0.4 below show.
	/// </summary>
	class LevelProbe : AuditoryDurationAlertProcessor {
		public PlayerAlertLevel LevelAt( float mistakePercentage ) {
			// A fresh player on each call, so no alert left by an earlier call is read back.
			var player = new Player( 204, "R" );
			CreateAlert( player, mistakePercentage );
			return player.Alerts.alerts[ALERT_DOUBLE_LETTER].AlertLevel;
		}
	}

	[Fact]
	public void DoubleLetterAlertLevelsAtTheirThresholds() {
		var probe = new LevelProbe();
		// LowAlert at 0.15, MediumAlert from 0.16 to 0.39 and HighAlert at 0.4; values between
		// 0.15 and 0.16 are left untested.
		Assert.Equal( PlayerAlertLevel.LowAlert, probe.LevelAt( 0.15f ) );
		Assert.Equal( PlayerAlertLevel.MediumAlert, probe.LevelAt( 0.16f ) );
		Assert.Equal( PlayerAlertLevel.MediumAlert, probe.LevelAt( 0.39f ) );
		Assert.Equal( PlayerAlertLevel.HighAlert, probe.LevelAt( 0.4f ) );
	}

	[Fact]
	public void DoubleLetterRule() {
		// Only one letter doubled or undoubled counts, in either direction; two doublings, a
		// swapped letter, a dropped letter, a changed vowel and an identical word all give false.
		Assert.True( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuli", "tulli" ) );
		Assert.True( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuuli", "tuli" ) );
		Assert.False( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuli", "tuli" ) );
		Assert.False( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuli", "tuulli" ) );
		Assert.False( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuli", "tupli" ) );
		Assert.False( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuli", "tul" ) );
		Assert.False( FinnishWordDistractorGenerator.isDoubleLetterDistractor( "tuli", "tulo" ) );
	}

	[Fact]
	public void LastPlayedAlertAfterAWeek() {
		// Ten days gives AdditionalInfo 10 and LowAlert; the 6.9, 13.9 and 14.1 day cases sit just
		// either side of one week and two weeks.
		var alert = ( DetailedAlert )SelectWithMiniLog( 205, 10, Trials( 1, "talo:talo" ) )[LastPlayedAlertProcessor.alertName];
		Assert.Equal( "10 LowAlert", alert.AdditionalInfo + " " + alert.AlertLevel );
		Assert.Empty( SelectWithMiniLog( 206, 6.9, Trials( 1, "talo:talo" ) ) );
		Assert.Equal( PlayerAlertLevel.LowAlert, SelectWithMiniLog( 207, 13.9, Trials( 1, "talo:talo" ) )[LastPlayedAlertProcessor.alertName].AlertLevel );
		Assert.Equal( PlayerAlertLevel.MediumAlert, SelectWithMiniLog( 208, 14.1, Trials( 1, "talo:talo" ) )[LastPlayedAlertProcessor.alertName].AlertLevel );
	}

	[Fact]
	public void LetterMistakesViewShowsARowForEachMistake() {
		var view = Host.BuildLetterView();
		var icon = new Sprite();
		view.SetIcon( icon, Color.red );
		var alert = new LetterMistakesAlert();
		alert.Mistakes.Add( new LetterMistakesAlert.LetterMistake { letter = "a", mistake = "o", wrongPercentage = 0.5f } );
		alert.Mistakes.Add( new LetterMistakesAlert.LetterMistake { letter = "b", mistake = "d", wrongPercentage = 0.1f } );
		view.PopulateWithAlert( alert );

		// Child 1 of the built view holds the icon image and child 0 is the area that the rows are
		// added to.
		Assert.Same( icon, view.transform.GetChild( 1 ).GetComponent<Image>().sprite );
		var area = view.transform.GetChild( 0 );
		var rows = Enumerable.Range( 0, area.childCount ).Select( i => area.GetChild( i ).GetComponent<LetterMistakePair>() ).ToList();
		Assert.Equal( "a,o 50 %|b,d 10 %", string.Join( "|", rows.Select( row => row.letterText.text + " " + row.percentageText.text ) ) );
		// A larger wrongPercentage gives less green, so the 50% ball is redder than the 10% one,
		// and even at 10% green stays below 1.
		Assert.True( rows[0].ballImage.color.g < rows[1].ballImage.color.g && rows[1].ballImage.color.g < 1f );
	}
}
