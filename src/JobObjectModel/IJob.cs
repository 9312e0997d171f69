/*
 * holds what the profile stream writes into a job: IParseAction.Update receives an IJob and
 * changes it. The collections are get-only, so actions add to them in place, while counts, flags,
 * times and texts have setters and are replaced.
 */
using System;
using System.Collections.Generic;

namespace JobObjectModel
{
    /// <summary>
    ///     the job object model that the profile stream updates
    /// </summary>
    public interface IJob
    {
        List<IJmEvent> JmEvents { get; }
        /// <summary>
        /// a ProcessTable rather than a dictionary, so an action can hand work to a process whose
        /// Guid is not stored yet through ExecuteDeferred, and that work runs when Add stores it.
        /// </summary>
        ProcessTable ProcessesByGuid { get; }
        Dictionary<string, Vertex> VerticesByName { get; }
        Dictionary<string, Stage> StagesByName { get; }
        bool IsPlacementInfoAvailable { get; set; }
        uint Allocation { get; set; }
        List<TimeCountValue> CongestionStats { get; }
        int CongestionControlBackOffWithinWindowCount { get; set; }
        int CongestionControlBackOffOutsideWindowCount { get; set; }
        DateTime GraphGenerationStartTime { get; set; }
        DateTime GraphGenerationEndTime { get; set; }
        DateTime OutputFinalizationStartTime { get; set; }
        DateTime OutputFinalizationEndTime { get; set; }
        Dictionary<string, ulong> JobStats { get; }
        List<JobYieldRecord> JobYieldRecords { get; }
        bool IsComplete { get; set; }
        JobManagerServiceTiming JobTimingStats { get; set; }
        string Algebra { get; set; }
        string JobError { get; set; }
    }
}
