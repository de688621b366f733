/*
 * A level module that plays trials. StartTrial shows a trial's items, SelectItem takes the
 * player's selections until every target is selected, and Update, called by the engine, ends a
 * trial or the level when its time limit runs out. Each step is told through the trial and item
 * behaviours' events; EndLevel reports the level's result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GraphoGame.adaptation;
using GraphoGame.game;
using GraphoGame.game.Logging;
using GraphoGame.levels;

namespace GraphoGame.ingame {
	public class TrialEvents {
		public Action TrialStartingEvent, TrialActiveEvent, TrialEndingEvent, TrialTimeOutEvent, TrialFinishedEvent;
		public Action<bool> ItemsClickableEvent;
	}

	public class TrialBehaviour {
		public TrialEvents trialEvents = new TrialEvents();
		public List<TrialItem> activeTrialItems;
	}

	public class ItemEvents {
		/// <summary>
		/// The selected item's logging name, and whether it is a target.
		/// </summary>
		public Action<string, bool> TrialSelectedEvent;
	}

	public class BaseItemBehaviour {
		public ItemEvents itemEvents = new ItemEvents();
	}

	/// <summary>
	/// Measures a trial in real time; pauses during the trial add up in pauseTime.
	/// </summary>
	public class TrialTimeCounter {
		float startTime, selectableStartTime, endTime = -1, pauseStartTime = -1;

		public TimeSpan pauseTime { get; private set; }
		public TimeSpan trialTime { get { return Since( startTime ); } }
		public TimeSpan trialSelectableTime { get { return Since( selectableStartTime ); } }

		public void Start() {
			startTime = Time.realtimeSinceStartup;
			endTime = pauseStartTime = -1;
			pauseTime = TimeSpan.Zero;
		}

		public void Selectable() {
			selectableStartTime = Time.realtimeSinceStartup;
		}

		public void Stop() {
			endTime = Time.realtimeSinceStartup;
		}

		public void Pause( bool paused ) {
			if ( paused )
				pauseStartTime = Time.realtimeSinceStartup;
			else if ( pauseStartTime >= 0 ) {
				pauseTime += TimeSpan.FromSeconds( Time.realtimeSinceStartup - pauseStartTime );
				pauseStartTime = -1;
			}
		}

		TimeSpan Since( float time ) {
			return TimeSpan.FromSeconds( ( endTime < 0 ? Time.realtimeSinceStartup : endTime ) - time );
		}
	}

	public class BaseTrialGame : GameModule {
		public TrialBehaviour trialBehaviour = new TrialBehaviour();
		public BaseItemBehaviour itemBehaviour = new BaseItemBehaviour();
		public TrialTimeCounter trialTimeCounter = new TrialTimeCounter();
		public Trial activeTrial;
		public TrialResult trialResult, trialResultBefore;
		/// <summary>
		/// Seconds; 0 means no limit.
		/// </summary>
		public float trialTimeLimit, levelTimeLimit;

		public event Action<LevelResult, List<LogEventParameter>> LevelResultEvent;
		public event Action LevelEndedEvent;
		public event Action LevelTimeOutEvent;

		readonly List<TrialItem> selectedTargets = new List<TrialItem>();
		bool trialRunning, levelEnded;

		protected override void Awake() {
			base.Awake();
			Game.Instance.PauseEvent += ( paused, cause ) => {
				if ( trialRunning )
					trialTimeCounter.Pause( paused );
			};
		}

		public void StartTrial( Trial trial, List<TrialItem> items ) {
			activeTrial = trial;
			trialBehaviour.activeTrialItems = items;
			trialResult = trialResultBefore = TrialResult.None;
			selectedTargets.Clear();
			trialRunning = true;
			trialTimeCounter.Start();

			var trialEvents = trialBehaviour.trialEvents;
			trialEvents.TrialStartingEvent?.Invoke();
			trialEvents.TrialActiveEvent?.Invoke();
			trialTimeCounter.Selectable();
			trialEvents.ItemsClickableEvent?.Invoke( true );
		}

		/// <summary>
		/// A non-target makes the trial Wrong; a target makes a still undecided trial
		/// CorrectOnFirst. The trial ends once every target is selected.
		/// </summary>
		public void SelectItem( TrialItem item ) {
			trialResultBefore = trialResult;
			if ( !item.isTarget )
				trialResult = TrialResult.Wrong;
			else {
				if ( trialResult == TrialResult.None )
					trialResult = TrialResult.CorrectOnFirst;
				if ( !selectedTargets.Contains( item ) )
					selectedTargets.Add( item );
			}
			itemBehaviour.itemEvents.TrialSelectedEvent?.Invoke( item.loggingName, item.isTarget );

			if ( selectedTargets.Count == trialBehaviour.activeTrialItems.Count( i => i.isTarget ) )
				EndTrial();
		}

		void EndTrial() {
			trialRunning = false;
			trialTimeCounter.Stop();

			var trialEvents = trialBehaviour.trialEvents;
			trialEvents.ItemsClickableEvent?.Invoke( false );
			trialEvents.TrialEndingEvent?.Invoke();
			trialEvents.TrialFinishedEvent?.Invoke();
		}

		public void EndLevel( LevelResult result ) {
			levelEnded = true;
			LevelResultEvent?.Invoke( result, new List<LogEventParameter>() );
			LevelEndedEvent?.Invoke();
		}

		void Update() {
			if ( trialRunning && trialTimeLimit > 0 && trialTimeCounter.trialTime.TotalSeconds > trialTimeLimit ) {
				trialBehaviour.trialEvents.TrialTimeOutEvent?.Invoke();
				trialResultBefore = trialResult;
				trialResult = TrialResult.Wrong;
				EndTrial();
			}
			if ( !levelEnded && levelTimeLimit > 0 && ModuleTime.instance.elapsedModuleTime.TotalSeconds > levelTimeLimit ) {
				LevelTimeOutEvent?.Invoke();
				EndLevel( LevelResult.Failed );
			}
		}
	}
}
