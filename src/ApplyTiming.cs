/*
 * Bundles the parsed fields of one ApplyTiming event and applies them to a job. Its fields are
 * public and set from outside; this class never fills them itself. Update passes the job and this
 * instance to the injected updater, which decides how the values land on the job. Because of that,
 * the fields should be populated before Update is called.
 */
using System;
using System.Collections.Generic;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    /// The <see cref="ApplyTiming" />
    /// </summary>
    public class ApplyTiming : IParseAction, IJmEvent
    {
        /// <summary>
        /// The updater for this event type, fixed at construction. Each Update call goes through
        /// it.
        /// </summary>
        private readonly IUpdateJob<ApplyTiming> _update;
        public string VertexName;
        public string StageName;
        public string Guid;
        public byte Version;
        public string Machine;
        public string ExitCode;
        public string ExitStatus;
        /// <summary>
        /// Nullable, so a missing vertex number stays distinct from zero.
        /// </summary>
        public int? VertexNum;
        public DateTime VersionCreatedTime;
        public DateTime ProcessCreateStartTime;
        public DateTime ProcessQueuedTime;
        public DateTime ProcessStartTime;
        public DateTime ProcessCompleteTime;
        public DateTime HighPriorityTime;
        public string CreatorVertexName;
        public string CreatorGuid;
        public string CreationReason;
        public DateTime PnProcessCreateStartTime;
        public DateTime ContainerAllocatedTime;
        public DateTime PnProcessQueuedTime;
        public DateTime PnProcessStartCommandReceiveTime;
        public DateTime PnProcessStartTime;
        public DateTime PnProcessCompleteTime;
        public TimeSpan ScheduleLatency;
        public TimeSpan ProcessCreateLatency;
        public TimeSpan PnQueueLatency;
        public TimeSpan Runtime;
        public TimeSpan CpuTime;
        public ulong TotalDataRead;
        public ulong TotalDataWritten;
        public ulong ReadIntrapod;
        public ulong ReadCrosspod;
        public ulong PeakMemUsage;
        public double TotalIOThrottlingTimeInSeconds;
        public bool IsDowngradedToDontCare;
        public double RuntimeOutlierScore;
        public double DataOutlierScore;
        public double SchedulingOutlierScore;
        /// <summary>
        /// Starts as an empty list, so callers can append without a null check.
        /// </summary>
        public List<string> ErrorStrings = new List<string>();
        /// <summary>
        /// Each entry pairs two DateTime values. Like ErrorStrings, it starts empty rather than
        /// null.
        /// </summary>
        public List<Tuple<DateTime, DateTime>> PriorityUpgradeEventIntervals = new List<Tuple<DateTime, DateTime>>();

        /// <summary>
        /// The EventName
        /// </summary>
        public string EventName => "ApplyTiming";

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplyTiming"/> class.
        /// </summary>
        /// <param name="update">The update<see cref="IUpdateJob{ApplyTiming}"/></param>
        public ApplyTiming(IUpdateJob<ApplyTiming> update)
        {
            // Stored as given, with no null check. A null updater only fails later, when Update
            // dereferences it.
            _update = update;
        }

        /// <summary>
        /// The Update
        /// </summary>
        /// <param name="job">The job<see cref="IJob"/></param>
        public void Update(IJob job)
        {
            // Hands over this instance itself, so the updater reads whatever the fields hold at
            // the moment of the call.
            _update.Update(job, this);
        }
    }
}
