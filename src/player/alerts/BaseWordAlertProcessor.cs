/*
 * Base for alerts about words the player keeps answering wrong in one way. The data gathering keeps
 * the latest answered trials (target and answer) and counts the problematic answers per target.
 * At the end, with enough samples and a problematic share above the threshold, the targets are
 * listed in mistakes, most mistaken first, and the subclass creates the alert.
 */
using System.Collections.Generic;
using System.Linq;
using GraphoGame.player.stats;
using Protog = GraphoGame.Protobuf.Logging;

namespace GraphoGame.player.alerts {
	public abstract class BaseWordAlertProcessor : IProcessPlayerData {
		protected abstract class DataGathering {
			readonly Queue<KeyValuePair<string, string>> samples = new Queue<KeyValuePair<string, string>>();
			internal readonly Dictionary<string, int> problemCounts = new Dictionary<string, int>();

			protected abstract int NumSamples { get; }
			protected abstract bool IsProblematicAnswer( string target, string answer );

			protected virtual void AddProblemWord( string target, string answer ) {
				problemCounts.TryGetValue( target, out int count );
				problemCounts[target] = count + 1;
			}

			internal virtual void Clear() {
				samples.Clear();
				problemCounts.Clear();
			}

			internal void AddSample( string target, string answer ) {
				samples.Enqueue( new KeyValuePair<string, string>( target, answer ) );
				if ( samples.Count > NumSamples )
					samples.Dequeue();
			}

			/// <summary>
			/// Counts the problematic samples, oldest first, and returns their share; 0 while fewer
			/// than NumSamples samples were gathered.
			/// </summary>
			internal float CountProblems() {
				if ( samples.Count < NumSamples )
					return 0f;
				foreach ( var sample in samples ) {
					if ( IsProblematicAnswer( sample.Key, sample.Value ) )
						AddProblemWord( sample.Key, sample.Value );
				}
				return ( float )problemCounts.Values.Sum() / samples.Count;
			}
		}

		protected DataGathering data;
		protected string AlertName;
		/// <summary>
		/// Targets and their problematic answer counts, most first.
		/// </summary>
		protected List<KeyValuePair<string, int>> mistakes = new List<KeyValuePair<string, int>>();

		protected abstract float MistakePercentageThreshold { get; }
		protected abstract void CreateAlert( Player player, float mistakePercentage );

		public void OnPlayerDataProcessBegin( Player player ) {
			data.Clear();
		}

		public bool OnPlayerDataProcessLog( Player player, Protog.ProtoMiniLog log ) {
			return false;
		}

		/// <summary>
		/// Each answered trial is a sample.
		/// </summary>
		public bool OnPlayerDataProcessTrial( Player player, Protog.ProtoMiniLogTrial trial, Protog.ProtoMiniLog log ) {
			if ( trial.answer != null )
				data.AddSample( trial.target, trial.answer );
			return false;
		}

		public bool OnPlayerDataEndProcessLog( Player player, Protog.ProtoMiniLog log ) {
			return false;
		}

		public void OnPlayerDataProcessEnd( Player player ) {
			float mistakePercentage = data.CountProblems();
			if ( mistakePercentage > MistakePercentageThreshold ) {
				mistakes = data.problemCounts.OrderByDescending( pair => pair.Value ).ToList();
				CreateAlert( player, mistakePercentage );
			}
		}
	}
}
