/*
 * One row of the letter-mistakes view: a ball coloured by severity, the letter pair and the
 * percentage.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GraphoGame.player.alerts {
	public class LetterMistakePair : MonoBehaviour {
		public Image ballImage;
		public Text letterText;
		public TextMeshProUGUI percentageText;
	}
}
