/*
 * A level of the game, how it ended, and the names of the parameters that record its result.
 */
namespace GraphoGame.levels {
	public class GameLevel {
		public string FullName;
	}

	public enum LevelResult {
		Passed,
		Failed,
		Quit
	}

	public static class LevelResultParams {
		public static class ParamKey {
			public const string LevelResult = "LevelResult";
			public const string LevelEndType = "LevelEndType";
		}

		public enum LevelEndType {
			AppQuit
		}
	}
}
