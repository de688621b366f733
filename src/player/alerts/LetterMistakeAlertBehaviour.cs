/*
 * Fills the mistakes area from a template: its first child must carry a LetterMistakePair and is
 * cloned once for each mistake, then destroyed. Each clone shows the letter pair and percentage,
 * with a color that runs from low to high severity.
 */
using GraphoGame.adaptation.dimension;
using UnityEngine;
using UnityEngine.UI;

namespace GraphoGame.player.alerts {
	/// <summary>
	/// A behavior managing a custom alert UI, displaying each mistake as separated elements in
	/// a column, with an indicator depending on the severity of the problem.
	/// </summary>
	public class LetterMistakeAlertBehaviour : CustomAlertBehaviour {

		[SerializeField] Image icon;

		[Space]

		[SerializeField] RectTransform mistakesArea;

		[SerializeField] AnimationCurve severityColorCurve;

		[SerializeField]
		Color severityColorHigh = Color.red, severityColorLow = Color.white;
		
		public override void PopulateWithAlert(Alert alert) {
			var letterAlert = (LetterMistakesAlert)alert;

			// fill in alert previews with data
			var template = mistakesArea.GetChild(0).gameObject;

			for (int i = 0; i < letterAlert.Mistakes.Count; ++i) {
				var data = letterAlert.Mistakes[i];

				// repeat the template for the number of mistakes there were
				var severityRange01 = Mathf.InverseLerp(0.06f, 1f, data.wrongPercentage);
				severityRange01 = severityColorCurve.Evaluate(severityRange01);

				GameObject newobj = GameObject.Instantiate(template);
				var pair = newobj.GetComponent<LetterMistakePair>();
				
				pair.ballImage.color = Color.Lerp(severityColorLow, severityColorHigh, severityRange01);
				pair.letterText.text = "" + data.letter + "," + data.mistake;
				// The percentage is shown as a whole number.
				pair.percentageText.SetText("{0:0} %", data.wrongPercentage * 100f);

				// Passing false keeps the clone's local layout values instead of preserving its
				// world position.
				newobj.transform.SetParent(mistakesArea, false);
			}

			// remove the template
			GameObject.Destroy(template);
			
		}

		public override void SetIcon(Sprite iconSprite, Color iconColor)
		{
			this.icon.sprite = iconSprite;
			this.icon.color = iconColor;
		}
	}
}
