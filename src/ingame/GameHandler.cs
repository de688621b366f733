/*
 * Starts levels: keeps the current level, tells the listeners that it started and starts its mini
 * log.
 */
using System;
using GraphoGame.levels;
using GraphoGame.game.Logging;

namespace GraphoGame.ingame {
	public class GameHandler {
		public static GameHandler Instance { get; } = new GameHandler();

		public GameLevel CurrentLevel { get; private set; }

		public event Action LevelStartEvent;

		/// <summary>
		/// The level's BaseTrialGame module must exist already.
		/// </summary>
		public void StartLevel( GameLevel level ) {
			CurrentLevel = level;
			LevelStartEvent?.Invoke();
			new MiniLogger().Initialize( DateTimeOffset.UtcNow.ToUnixTimeSeconds() );
		}
	}
}
