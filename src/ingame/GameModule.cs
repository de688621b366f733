/*
 * A game module is the behaviour that runs a level. The newest one to wake is the active module,
 * and its ModuleTime counts the time since it started.
 */
using System;
using UnityEngine;

namespace GraphoGame.ingame {
	public class GameModule : MonoBehaviour {
		static GameModule activeModule;

		protected virtual void Awake() {
			activeModule = this;
			ModuleTime.instance = new ModuleTime();
		}

		public static T FindModule<T>() where T : GameModule {
			return activeModule as T;
		}
	}

	public class ModuleTime {
		public static ModuleTime instance;

		readonly float startTime = Time.realtimeSinceStartup;

		public TimeSpan elapsedModuleTime {
			get { return TimeSpan.FromSeconds( Time.realtimeSinceStartup - startTime ); }
		}
	}
}
