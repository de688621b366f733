/*
 * The compact protobuf record of one level played (a mini log) and of its trials.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace GraphoGame.Protobuf.Logging {
	[ProtoContract]
	public class ProtoMiniLog {
		/// <summary>
		/// Unix time in seconds.
		/// </summary>
		[ProtoMember( 1 )] public long startDate;
		[ProtoMember( 2 )] public string levelName;
		/// <summary>
		/// Seconds, as all the times below.
		/// </summary>
		[ProtoMember( 3 )] public float levelTime;
		[ProtoMember( 4 )] public List<ProtoMiniLogTrial> trials = new List<ProtoMiniLogTrial>();

		public float GetTotalTrialTime() {
			return trials.Sum( trial => trial.trialTime );
		}
	}

	[ProtoContract]
	public class ProtoMiniLogTrial {
		/// <summary>
		/// Target names joined with "|".
		/// </summary>
		[ProtoMember( 1 )] public string target;
		/// <summary>
		/// Null when the trial got no answer.
		/// </summary>
		[ProtoMember( 2 )] public string answer;
		[ProtoMember( 3 )] public bool answerWasCorrect;
		[ProtoMember( 4 )] public float trialTime;
		[ProtoMember( 5 )] public float trialSelectableTime;
		[ProtoMember( 6 )] public float pauseTime;
	}
}
