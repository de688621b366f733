/*
 * The game object that the engine starts with: Awake creates the GameLogger and subscribes it to
 * the events raised here for scene changes, pauses and quitting, which the engine reports through
 * OnApplicationPause and OnApplicationQuit.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GraphoGame.game.Logging;

namespace GraphoGame.game {
	public enum SceneName {
		PlayerSelect,
		LevelMap,
		Level
	}

	public enum PauseCause {
		ApplicationPause
	}

	public class Game : MonoBehaviour {
		public static Game Instance { get; private set; }
		public static bool IsDebugBuild { get { return Debug.isDebugBuild; } }

		public event Action<string> SceneStartedEvent;
		public event Action SceneEndedEvent;
		public event Action QuitEvent;
		public event Action<bool, PauseCause> PauseEvent;

		public SceneName CurrentSceneName {
			get { return Enum.Parse<SceneName>( SceneManager.GetActiveScene().name ); }
		}

		void Awake() {
			Instance = this;
			GameLogger.CreateInstance();
			GameLogger.instance.SubscribeEvents();
		}

		public void LoadScene( SceneName scene ) {
			SceneEndedEvent?.Invoke();
			SceneManager.LoadScene( scene.ToString() );
			SceneStartedEvent?.Invoke( scene.ToString() );
		}

		void OnApplicationPause( bool pauseStatus ) {
			PauseEvent?.Invoke( pauseStatus, PauseCause.ApplicationPause );
		}

		void OnApplicationQuit() {
			QuitEvent?.Invoke();
		}
	}
}
