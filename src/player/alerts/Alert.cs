/*
 * The alerts that a player's data raises for the adults who follow the play, kept by name.
 */
using System.Collections.Generic;

namespace GraphoGame.player.alerts {
	public enum PlayerAlertLevel {
		LowAlert,
		MediumAlert,
		HighAlert
	}

	public class Alert {
		public PlayerAlertLevel AlertLevel;
	}

	public class DetailedAlert : Alert {
		public string AdditionalInfo;
	}

	public class LetterMistakesAlert : Alert {
		public struct LetterMistake {
			public string letter, mistake;
			/// <summary>
			/// The share of answers, 0 to 1, that gave this mistake for the letter.
			/// </summary>
			public float wrongPercentage;
		}

		public List<LetterMistake> Mistakes = new List<LetterMistake>();
	}

	public class PlayerAlerts {
		public readonly Dictionary<string, Alert> alerts = new Dictionary<string, Alert>();

		public void SetAlert( string name, Alert alert ) {
			alerts[name] = alert;
		}
	}
}
