/*
 * A trial of a level: what it shows, the items the player chooses from, and how it was answered.
 */
namespace GraphoGame.adaptation {
	public enum TrialContentType {
		None,
		Letter,
		Syllable,
		Word
	}

	public enum ItemCase {
		None,
		LowerCase,
		UpperCase
	}

	public enum TrialResult {
		None,
		CorrectOnFirst,
		Wrong
	}

	public class Trial {
		public TrialContentType contentType;
		public ItemCase ItemCase;
		public bool practiceTrial;
	}

	public class TrialItem {
		public string name;
		public string RichText;
		public string Image;
		public bool isTarget;
		public string loggingName;
	}
}
