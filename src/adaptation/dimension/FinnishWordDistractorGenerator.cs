/*
 * Rules for distractor words that differ from their target in a way that matters in Finnish.
 */
namespace GraphoGame.adaptation.dimension {
	public static class FinnishWordDistractorGenerator {
		/// <summary>
		/// True when the answer is the target with one letter doubled (tuli, tulli) or one double
		/// letter made single (tuuli, tuli).
		/// </summary>
		public static bool isDoubleLetterDistractor( string target, string answer ) {
			string longer = target.Length > answer.Length ? target : answer;
			string shorter = target.Length > answer.Length ? answer : target;
			if ( longer.Length != shorter.Length + 1 )
				return false;
			for ( int i = 1; i < longer.Length; ++i ) {
				if ( longer[i] == longer[i - 1] && longer.Remove( i, 1 ) == shorter )
					return true;
			}
			return false;
		}
	}
}
