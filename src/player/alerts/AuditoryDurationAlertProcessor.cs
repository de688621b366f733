/*
 * Raises the double-letter alert. The gathering class counts answers that are double-letter
 * distractors of their target over 50 samples and remembers the latest such answer for each
 * target. Once the base class finds the mistake share above the 8% threshold, CreateAlert builds a
 * text summary, picks a level and stores the alert under "doubleLetter".
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

using GraphoGame.player.stats;
using GraphoGame.adaptation.dimension;

namespace GraphoGame.player.alerts
{
    /// <summary>
    /// Processes an alert related to repeatedly confusing a sound
    /// duration difference -alert
    /// </summary>
    public class AuditoryDurationAlertProcessor : BaseWordAlertProcessor
    {
		private class AuditoryDurationDataGathering : DataGathering {
	        /// <summary>
	        /// One entry per target, overwritten by each new mistake and cleared with the base
	        /// data.
	        /// </summary>
	        public Dictionary<string, string> latestMistake = new Dictionary<string, string>();

	        protected override int NumSamples { get { return 50; } }
	        protected override bool IsProblematicAnswer(string target, string answer) {
	            return IsDoubleLetterMistake(target, answer);
	        }
	        protected override void AddProblemWord(string target, string answer) {
	            base.AddProblemWord(target, answer);
	            this.latestMistake[target] = answer;
	        }
	        internal override void Clear()
	        {
	            base.Clear();
	            latestMistake.Clear();
	        }
		}

		protected override float MistakePercentageThreshold { get { return 0.08f; } }

        public const string ALERT_DOUBLE_LETTER = "doubleLetter";

        public AuditoryDurationAlertProcessor()
        {
            this.data = new AuditoryDurationDataGathering();
            this.AlertName = ALERT_DOUBLE_LETTER;
        }
        
        protected override void CreateAlert(Player player, float mistakePercentage)
        {

            var data = (AuditoryDurationDataGathering)this.data;

            var strb = new StringBuilder();
            // For 0.234 the text starts with "(23%)   ", followed by up to five targets, each
            // written as "target-answer" when a latest answer is known and separated by three
            // spaces.
            var samplesToShow = Mathf.Min(5, mistakes.Count);
            strb.Append("(" + (int)(mistakePercentage * 100) + "%)   ");

            for (int i = 0; i < samplesToShow; ++i)
            {
                var target = mistakes[i].Key;
                strb.Append(target);
                if (data.latestMistake.ContainsKey(target))
                {
                    strb.Append('-');
                    strb.Append(data.latestMistake[target]);
                }
                if (i < samplesToShow - 1)
                    strb.Append("   ");
            }
            var alert = new DetailedAlert();
            alert.AdditionalInfo = strb.ToString();

            alert.AlertLevel = PlayerAlertLevel.LowAlert;
            // The thresholds give a high alert at 0.4 or more, a medium alert above 0.15 and a low
            // alert otherwise; exactly 0.15 stays low.
            if (mistakePercentage >= 0.4f) // 40% or more, high priority alert
                alert.AlertLevel = PlayerAlertLevel.HighAlert;
            else if (mistakePercentage > 0.15f) // above 15%, moderate priority alert
                alert.AlertLevel = PlayerAlertLevel.MediumAlert;

            player.Alerts.SetAlert(ALERT_DOUBLE_LETTER, alert);
        }

        private static bool IsDoubleLetterMistake(string target, string answer)
        {
            return FinnishWordDistractorGenerator.isDoubleLetterDistractor(target, answer);
        }
    }
}
