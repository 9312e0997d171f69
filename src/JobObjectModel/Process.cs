/*
 * records one run of a vertex, found in the ProcessTable by its Guid. GetOrCreateProcessByGuid
 * fills in only the Guid; every other field keeps its default until parse actions set it. Vertex
 * points back to the owning vertex, whose Versions list holds its processes.
 */
using System;
using System.Collections.Generic;

namespace JobObjectModel
{
    /// <summary>
    ///     one run (version) of a vertex, with its times, data sizes and failure
    /// </summary>
    public class Process
    {
        public Guid Guid { get; set; }
        public Vertex Vertex { get; set; }
        /// <summary>
        /// a byte, so versions range from 0 to 255.
        /// </summary>
        public byte Version { get; set; }
        /// <summary>
        /// nullable, so "not set" (null) stays apart from vertex number 0.
        /// </summary>
        public int? VertexNum { get; set; }
        public string Machine { get; set; }
        public string YarnContainerId { get; set; }
        public string YarnContainerInstanceId { get; set; }
        /// <summary>
        /// kept as text, not a number, and printed as it is.
        /// </summary>
        public string ExitCode { get; set; }
        public string ExitStatus { get; set; }
        public string FailureType { get; set; }
        public string CreationReason { get; set; }
        public string RuntimeStats { get; set; }
        /// <summary>
        /// an empty Guid until set.
        /// </summary>
        public Guid CreatorGuid { get; set; }
        public DateTime VersionCreatedTime { get; set; }
        public DateTime ContainerAllocatedTime { get; set; }
        public DateTime ProcessCreateStartTime { get; set; }
        public DateTime ProcessQueuedTime { get; set; }
        public DateTime ProcessStartTime { get; set; }
        public DateTime ProcessCompleteTime { get; set; }
        public DateTime HighPriorityTime { get; set; }
        public TimeSpan ScheduleLatency { get; set; }
        public TimeSpan ProcessCreateLatency { get; set; }
        public TimeSpan PnQueueLatency { get; set; }
        /// <summary>
        /// a TimeSpan; Program prints it as TotalSeconds, so 1 minute 30 seconds gives 90.
        /// </summary>
        public TimeSpan Runtime { get; set; }
        public TimeSpan CpuTime { get; set; }
        public ulong TotalDataRead { get; set; }
        public ulong TotalDataWritten { get; set; }
        public ulong ReadIntrapod { get; set; }
        public ulong ReadCrosspod { get; set; }
        public ulong PeakMemUsage { get; set; }
        public double TotalIOThrottlingTimeInSeconds { get; set; }
        public double RuntimeOutlierScore { get; set; }
        public double DataOutlierScore { get; set; }
        public double SchedulingOutlierScore { get; set; }
        public bool IsDowngradedToDontCare { get; set; }
        /// <summary>
        /// starts empty but has a setter, so the list can be replaced, even with null;
        /// UnavailableStreams below has no setter and only grows in place.
        /// </summary>
        public List<string> ErrorStrings { get; set; } = new List<string>();
        /// <summary>
        /// each tuple holds a start time as Item1 and an end time as Item2.
        /// </summary>
        public List<Tuple<DateTime, DateTime>> PriorityUpgradeEventIntervals { get; set; } = new List<Tuple<DateTime, DateTime>>();
        public List<UnavailableStream> UnavailableStreams { get; } = new List<UnavailableStream>();
    }
}
