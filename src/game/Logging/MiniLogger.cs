/*
 * Creates a MiniLog for the current level and connects it to the BaseTrialGame module's level-end,
 * trial and item events. The lambdas read the module's trial, items, result and time counters when
 * each event fires. Initialize must run after the module exists, and each call adds another set of
 * handlers.
 */
using UnityEngine;
using GraphoGame.player;
using GraphoGame.adaptation;
using GraphoGame.ingame;
using GraphoGame.levels;

namespace GraphoGame.game.Logging
{
    public class MiniLogger {
    	public MiniLog miniLog { get; private set; }
    	private BaseTrialGame gameModule = null;

        public void Initialize( long startTimeStampUnix ) {
            miniLog = new MiniLog();
            miniLog.StartLog( GameHandler.Instance.CurrentLevel, startTimeStampUnix );
            gameModule = GameModule.FindModule<BaseTrialGame>();
            gameModule.LevelEndedEvent += miniLog.EndLevel;

            var trialBehaviour = gameModule.trialBehaviour;

            trialBehaviour.trialEvents.TrialActiveEvent += () => {
                miniLog.StartTrial( gameModule.activeTrial, trialBehaviour.activeTrialItems );
            };
            trialBehaviour.trialEvents.TrialFinishedEvent += () => {
                miniLog.TrialFinished( gameModule.trialResult,
                    gameModule.trialTimeCounter.trialTime,
                    gameModule.trialTimeCounter.trialSelectableTime,
                    gameModule.trialTimeCounter.pauseTime );
            };

            BaseItemBehaviour itemBehaviour = gameModule.itemBehaviour;
			itemBehaviour.itemEvents.TrialSelectedEvent += ItemSelectedListener;
		}

        /// <summary>
        /// The correct flag is ignored; correctness comes from the module's current and earlier
        /// trial results.
        /// </summary>
        private void ItemSelectedListener( string itemLoggingName, bool correct ) {
			miniLog.PlayerSelectedAnswer( itemLoggingName, gameModule.trialResult, gameModule.trialResultBefore );
        }
    }
}
