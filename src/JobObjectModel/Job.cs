/*
 * implements IJob with auto-properties. Every collection and the ProcessTable is created with the
 * object and can't be replaced, so readers such as Program can walk them without null checks.
 */
using System;
using System.Collections.Generic;

namespace JobObjectModel
{
    /// <summary>
    ///     a job read from a profile stream, with its collections made empty
    /// </summary>
    public class Job : IJob
    {
        /// <summary>
        /// starts empty and only grows through the list itself, since the property has no setter.
        /// </summary>
        public List<IJmEvent> JmEvents { get; } = new List<IJmEvent>();
        public ProcessTable ProcessesByGuid { get; } = new ProcessTable();
        public Dictionary<string, Vertex> VerticesByName { get; } = new Dictionary<string, Vertex>();
        public Dictionary<string, Stage> StagesByName { get; } = new Dictionary<string, Stage>();
        public bool IsPlacementInfoAvailable { get; set; }
        public uint Allocation { get; set; }
        public List<TimeCountValue> CongestionStats { get; } = new List<TimeCountValue>();
        public int CongestionControlBackOffWithinWindowCount { get; set; }
        public int CongestionControlBackOffOutsideWindowCount { get; set; }
        public DateTime GraphGenerationStartTime { get; set; }
        public DateTime GraphGenerationEndTime { get; set; }
        public DateTime OutputFinalizationStartTime { get; set; }
        public DateTime OutputFinalizationEndTime { get; set; }
        /// <summary>
        /// counts keyed by name; unsigned, so a value can't go below zero.
        /// </summary>
        public Dictionary<string, ulong> JobStats { get; } = new Dictionary<string, ulong>();
        public List<JobYieldRecord> JobYieldRecords { get; } = new List<JobYieldRecord>();
        public bool IsComplete { get; set; }
        /// <summary>
        /// unlike the collections, this has no initializer and stays null until something sets it,
        /// as do Algebra and JobError; each DateTime above stays at its default until set.
        /// </summary>
        public JobManagerServiceTiming JobTimingStats { get; set; }
        public string Algebra { get; set; }
        public string JobError { get; set; }
    }
}
