/*
 * Holds the detailed record of one trial: its parameters and a snapshot of the items shown.
 * LogTrialValues adds the content type, item case and practice flag as parameters only when each
 * is set. It then rebuilds the item list through GetLogItem, which turns each TrialItem into a
 * plain TrialLogItem.
 */
using System.Collections.Generic;
using GraphoGame.adaptation;


/// <summary>
/// <para>
/// Log information regarding a trial item, used by GameLogTrial.
/// </para>
/// <para>
/// target = is the item supposed to be selected, true/false
/// </para>
/// <para>
/// name = unique name of the item
/// </para>
/// <para>
/// text = text related to this item ( if not null )
/// </para>
/// <para>
/// image = related image name (if not null)
/// </para>
/// </summary>

namespace GraphoGame.game.Logging {
	/// <summary>
	/// Details of a single trial
	/// </summary>
	public class GameLogTrial : GameLogEvent {
		public struct TrialLogItem {
			public bool target;
			public string name;
			public string text;
			public string image;
		};

		public List<GameLogEvent> trialEvents;
		public List< TrialLogItem > trialLogItems;
		/// <summary>
		/// Both lists are created here so LogTrialValues and later event logging can add to them
		/// without null checks; trialLogItems stays null until LogTrialValues runs.
		/// </summary>
		public GameLogTrial() : base( GameLogEventType.Trial, null ) {
			parameters = new List<LogEventParameter>();
			trialEvents = new List<GameLogEvent>();
		}

		public void LogTrialValues( Trial trial, List<TrialItem> trialItems ) {
			if ( trial.contentType != TrialContentType.None ) {
				parameters.Add( new LogEventParameter( "contentType", trial.contentType.ToString() ) );
			}
			if ( trial.ItemCase != ItemCase.None ) {
				parameters.Add( new LogEventParameter( "itemCase", trial.ItemCase.ToString() ) );
			}
			if ( trial.practiceTrial )
				parameters.Add( new LogEventParameter( "practiceTrial", bool.TrueString ) );
			
			// log items
			trialLogItems = new List<TrialLogItem>();
			for ( int i = 0; i < trialItems.Count; ++i ) {
				TrialLogItem item = GetLogItem( trialItems[i] );
				trialLogItems.Add( item );
			}
		}

		TrialLogItem GetLogItem( TrialItem item ) {
			TrialLogItem logItem = new TrialLogItem();
			logItem.name = item.name;
			// text stays null when it equals the name, so a reader of the log must fall back to
			// name for the item's text.
			if ( item.RichText != item.name )  // no need to duplicate same info
				logItem.text = item.RichText;
			logItem.image = item.Image;
			logItem.target = item.isTarget;
			return logItem;
		}
	}
}
