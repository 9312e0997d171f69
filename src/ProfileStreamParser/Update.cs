/*
 * Applies parsed records to the job: each IUpdateJob class takes one record type and changes the
 * job's stages, vertices, processes or job-wide fields. Processes are keyed by GUID in
 * job.ProcessesByGuid and also listed in their stage's ProcessesDictionary and their vertex's
 * Versions, while GetOrCreateStage and GetOrCreateVertex keep StagesByName, each stage's Vertices
 * and VerticesByName in step. Records with a GUID string that does not parse are ignored, and
 * failure and unavailable-input records hand their change to ExecuteDeferred instead of touching a
 * process directly. Because Parse applies records in stream order, later records overwrite most
 * single-valued fields set by earlier ones.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using JobObjectModel;

namespace ProfileStreamParser
{
    /// <summary>
    ///     update
    /// </summary>
    public class UpdateMachineName<T> : IUpdateJob<T> where T : MachineNameMap
    {
        /// <param name="job"> profile stream </param>
        /// <param name="machineNameMap"></param>
        public void Update(IJob job, T machineNameMap)
        {
            Guid processGuid;
            if (Guid.TryParse(machineNameMap.Guid, out processGuid))
            {
                // Get-or-create lets this map be applied before or after other records for the
                // same process.
                var process = job.ProcessesByGuid.GetOrCreateProcessByGuid(processGuid);
                process.Machine = machineNameMap.Machine;
                // Container ids are always overwritten, so a line without positions 4 or 7 resets
                // them to null; the machine is also assigned unconditionally, but only a non-empty
                // one marks placement info as available.
                process.YarnContainerId = machineNameMap.YarnContainerId;
                process.YarnContainerInstanceId = machineNameMap.YarnContainerInstanceId;

                if (!string.IsNullOrEmpty(machineNameMap.Machine))
                {
                    job.IsPlacementInfoAvailable = true;
                }
            }
        }
    }

    /// <summary>
    ///     update
    /// </summary>
    public class UpdateJobTiming<T> : IUpdateJob<T> where T : ApplyTiming
    {
        /// <param name="job"> profile stream </param>
        /// <param name="timing"></param>
        public void Update(IJob job, T timing)
        {
            Guid processGuid;
            // Everything below needs a parsable GUID; otherwise the timing record changes nothing.
            if (Guid.TryParse(timing.Guid, out processGuid))
            {
                var process = this.CreateOrUpdateProcess(job, processGuid, timing);

                Stage stage = UpdateUtilities.GetOrCreateStage(timing.StageName, job);

                Vertex vertex = UpdateUtilities.GetOrCreateVertex(stage, timing.VertexName, job);

                // Replacing by GUID keeps one entry per process in Versions when several timing
                // records, or a vertex-creation record, name the same process.
                var index = vertex.Versions.FindIndex(s => s.Guid == processGuid);

                if (index == -1)
                {
                    vertex.Versions.Add(process);
                }
                else
                {
                    vertex.Versions[index] = process;
                }

                stage.ProcessesDictionary[processGuid] = process;
                job.ProcessesByGuid.Add(processGuid, process);

                process.Vertex = vertex;
            }
        }

        /// <summary>
        /// Starts from the process already registered under the GUID if there is one, so fields set
        /// by vertex-creation or machine-map records survive unless overwritten here.
        /// </summary>
        private Process CreateOrUpdateProcess(IJob job, Guid processGuid, ApplyTiming timing)
        {
            Process process = job.ProcessesByGuid.GetOrCreateProcessByGuid(processGuid);

            process.Version = timing.Version;
            process.VertexNum = timing.VertexNum;

            // A blank machine does not erase one already known from another record.
            if (!string.IsNullOrWhiteSpace(timing.Machine))
            {
                process.Machine = timing.Machine;
                job.IsPlacementInfoAvailable = true;
            }

            process.ExitCode = timing.ExitCode;
            process.ExitStatus = timing.ExitStatus;
            process.VersionCreatedTime = timing.VersionCreatedTime;
            process.ContainerAllocatedTime = timing.ContainerAllocatedTime;
            process.ProcessCreateStartTime = timing.ProcessCreateStartTime;
            process.ProcessQueuedTime = timing.ProcessQueuedTime;
            process.ProcessStartTime = timing.ProcessStartTime;
            process.ProcessCompleteTime = timing.ProcessCompleteTime;
            process.HighPriorityTime = timing.HighPriorityTime;
            // An unparsable creator GUID becomes Guid.Empty rather than failing the update.
            process.CreatorGuid = Guid.TryParse(timing.CreatorGuid, out var creator) ? creator : Guid.Empty;
            process.CreationReason = timing.CreationReason;

            process.ScheduleLatency = timing.ScheduleLatency;
            process.ProcessCreateLatency = timing.ProcessCreateLatency;
            process.PnQueueLatency = timing.PnQueueLatency;
            process.Runtime = timing.Runtime;
            process.CpuTime = timing.CpuTime;
            process.TotalDataRead = timing.TotalDataRead;
            process.TotalDataWritten = timing.TotalDataWritten;
            process.ReadIntrapod = timing.ReadIntrapod;
            process.ReadCrosspod = timing.ReadCrosspod;
            process.PeakMemUsage = timing.PeakMemUsage;
            process.TotalIOThrottlingTimeInSeconds = timing.TotalIOThrottlingTimeInSeconds;
            process.IsDowngradedToDontCare = timing.IsDowngradedToDontCare;
            process.RuntimeOutlierScore = timing.RuntimeOutlierScore;
            process.DataOutlierScore = timing.DataOutlierScore;
            process.SchedulingOutlierScore = timing.SchedulingOutlierScore;
            // These two assignments replace the process's collections with the record's own
            // instead of merging, so entries added to the previous list, such as by
            // UpdateJobFailureDetails, are not in the new one.
            process.ErrorStrings = timing.ErrorStrings;
            process.PriorityUpgradeEventIntervals = timing.PriorityUpgradeEventIntervals;

            return process;
        }
    }

    /// <summary>
    ///     update
    /// </summary>
    public class UpdateJobGraphInfo<T> : IUpdateJob<T> where T : GraphInfo
    {
        /// <summary>
        /// Captures the shortest run of non-space characters before a '[' that has more text after
        /// it: "SV2_Partition_luid[5,6]" gives stage "SV2_Partition_luid".
        /// </summary>
        private static readonly Regex _stageNameExp = new Regex(@"(\S+?)\[.+", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <param name="job"> profile stream </param>
        /// <param name="action"></param>
        public void Update(IJob job, T action)
        {
            // The parser turns "()" into one empty string, so exactly that shape means no
            // dependencies.
            var hasDependency = action.dependencies.Count != 1 || !action.dependencies[0].Equals(string.Empty);

            // A vertex with neither dependencies nor a derivation count leaves the job unchanged;
            // it is not even created.
            if (action.derivationCount == 0 && !hasDependency)
            {
                return;
            }

            // An unknown vertex is created under a stage named by the regex; a name with no '['
            // throws AmbiguousMatchException out of the update.
            if (!job.VerticesByName.TryGetValue(action.vertexName, out var vertex))
            {
                var match = _stageNameExp.Match(action.vertexName);
                if (!match.Success)
                {
                    throw new AmbiguousMatchException(action.vertexName);
                }

                vertex = UpdateUtilities.GetOrCreateVertex(UpdateUtilities.GetOrCreateStage(match.Groups[1].ToString(), job), action.vertexName, job);
            }

            if (hasDependency)
            {
                foreach (var dep in action.dependencies)
                {
                    if (dep != null && !string.IsNullOrEmpty(dep))
                    {
                        // The text after the last '.' is dropped to get the upstream vertex, so
                        // "SV1_Extract[3].2" gives "SV1_Extract[3]"; a dependency with no '.' or
                        // starting with '.' is skipped.
                        var lastIndexOfDot = dep.LastIndexOf('.');

                        if (lastIndexOfDot > 0)
                        {
                            var upVertexName = dep.Substring(0, lastIndexOfDot);

                            Vertex upVertex = null;
                            if (job.VerticesByName.TryGetValue(upVertexName, out upVertex))
                            {
                                // Edges are recorded in both directions so the graph can be walked
                                // up or down.
                                vertex.UpVertices.Add(upVertex);
                                upVertex.DownVertices.Add(vertex);
                            }
                            else
                            {
                                // An upstream vertex not seen yet is created and registered in its
                                // stage and in VerticesByName, so a later record naming it finds
                                // this same object.
                                var match = _stageNameExp.Match(upVertexName);
                                if (!match.Success)
                                {
                                    throw new AmbiguousMatchException(upVertexName);
                                }

                                var upStage = UpdateUtilities.GetOrCreateStage(match.Groups[1].ToString(), job);

                                upVertex = new Vertex() {VertexName = upVertexName};
                                upVertex.Stage = upStage;
                                upStage.Vertices[upVertexName] = upVertex;
                                job.VerticesByName.Add(upVertexName, upVertex);

                                vertex.UpVertices.Add(upVertex);
                                upVertex.DownVertices.Add(vertex);
                            }
                        }
                    }
                }
            }
        }
    }

    public class UpdateJobVertexCreation<T> : IUpdateJob<T> where T : VertexCreation
    {
        private static readonly TimeSpan _creationDelayTolerance = TimeSpan.FromSeconds(30);

        public void Update(IJob job, T action)
        {
            Guid processGuid;
            if (Guid.TryParse(action.guid, out processGuid))
            {
                // A process is created only when its GUID is not registered yet, so a
                // vertex-creation record never overwrites a process made by an earlier timing or
                // machine-map record.
                if (!job.ProcessesByGuid.ContainsKey(processGuid))
                {
                    var process = this.CreateProcess(processGuid, action);

                    var stage = UpdateUtilities.GetOrCreateStage(action.stageName, job);

                    Vertex vertex = UpdateUtilities.GetOrCreateVertex(stage, action.createdVertex, job);

                    vertex.Versions.Add(process);
                    stage.ProcessesDictionary[processGuid] = process;
                    job.ProcessesByGuid[processGuid] = process;

                    process.Vertex = vertex;
                }
            }
        }

        /// <summary>
        /// Fills only the fields this record carries; the rest are left for other records such as
        /// ApplyTiming.
        /// </summary>
        private Process CreateProcess(Guid processGuid, VertexCreation action)
        {
            var process = new Process();

            process.Guid = processGuid;
            process.CreatorGuid = Guid.TryParse(action.parentGuid, out var creatorGuid) ? creatorGuid : Guid.Empty;
            process.CreationReason = action.reason;
            process.Machine = action.machine;
            process.ProcessCreateStartTime = action.createTime;

            return process;
        }
    }

    public class UpdateJobReadAllocation<T> : IUpdateJob<T> where T : ReadAllocation
    {
        /// <param name="job"> profile stream </param>
        /// <param name="action"></param>
        public void Update(IJob job, T action)
        {
            // Overwritten on each record, so the last allocation wins.
            job.Allocation = action.allocation;
        }
    }

    public class UpdateCongestionControl<T> : IUpdateJob<T> where T : CongestionController
    {
        /// <param name="job"></param>
        /// <param name="action"></param>
        public void Update(IJob job, T action)
        {
            var count = new TimeCountValue();
            // Each sample appends a point to the congestion series; TargetDoP is cast to int, and
            // one sample can increment both back-off counters.
            count.InstanceCount = (int)action.TargetDoP;
            count.TimeStamp = action.SampleTime;
            job.CongestionStats.Add(count);
            if (action.BackoffDOPInsideWindow)
            {
                job.CongestionControlBackOffWithinWindowCount++;
            }

            if (action.BackoffDOPOutsideWindow)
            {
                job.CongestionControlBackOffOutsideWindowCount++;
            }
        }
    }

    public class UpdateJobInputUnavailable<T> : IUpdateJob<T> where T : InputUnavailable
    {
        public void Update(IJob job, T action)
        {
            Guid processGuid;
            if (Guid.TryParse(action.guid, out processGuid))
            {
                // The change is packed into a delegate that captures the record and is handed with
                // the GUID to ExecuteDeferred, so this code does not look the process up itself;
                // when the delegate runs is up to ProcessesByGuid.
                Action<Process> addUnavailableStream = delegate (Process process)
                {
                    UnavailableStream unavailableStream = new UnavailableStream();
                    unavailableStream.ErrorLine = action.message;
                    unavailableStream.Process = process;
                    unavailableStream.Stream = action.stream;
                    process.UnavailableStreams.Add(unavailableStream);
                };
                job.ProcessesByGuid.ExecuteDeferred(processGuid, addUnavailableStream);
            }
        }
    }
    public class UpdateJobFailureDetails<T> : IUpdateJob<T> where T : FailureDetails
    {
        public void Update(IJob job, T action)
        {
            Guid processGuid;
            if (Guid.TryParse(action.guid, out processGuid))
            {
                // Same deferred pattern: exit code, status and failure type are overwritten, while
                // each error string is appended, so several failure records build up a list.
                Action<Process> applyFailure = delegate (Process process)
                    {
                        process.ExitCode = action.exitCode;
                        process.ExitStatus = action.status;
                        process.ErrorStrings.Add(action.errorString);
                        process.FailureType = action.failureType;
                    };
                job.ProcessesByGuid.ExecuteDeferred(processGuid, applyFailure);
            }
        }
    }
    public class UpdateGraphGeneration<T> : IUpdateJob<T> where T : GraphGeneration
    {
        public void Update(IJob job, T action)
        {
            // Both times are replaced, so only the last graph-generation record is kept; output
            // creation below follows the same rule.
            job.GraphGenerationStartTime = action.StartTime;
            job.GraphGenerationEndTime = action.EndTime;
        }
    }

    public class UpdateOutputCreation<T> : IUpdateJob<T> where T : OutputCreation
    {
        public void Update(IJob job, T action)
        {
            job.OutputFinalizationStartTime = action.StartTime;
            job.OutputFinalizationEndTime = action.EndTime;
        }
    }

    public static class UpdateUtilities
    {
        /// <summary>
        /// Stages are unique by name in StagesByName, and a new stage gets its back-reference to
        /// the job.
        /// </summary>
        public static Stage GetOrCreateStage(string stageName, IJob job)
        {
            Stage stage;
            if (!job.StagesByName.TryGetValue(stageName, out stage))
            {
                stage = new Stage() { StageName = stageName, Job = job};
                job.StagesByName[stageName] = stage;
            }

            return stage;
        }

        /// <summary>
        /// Looks only in the given stage's Vertices; a new vertex is added there and to
        /// job.VerticesByName with Add, and gets its Stage set.
        /// </summary>
        public static Vertex GetOrCreateVertex(Stage stage, string vertexName, IJob job)
        {
            Vertex vertex;
            if (!stage.Vertices.TryGetValue(vertexName, out vertex))
            {
                vertex = new Vertex() { VertexName = vertexName};
                stage.Vertices[vertexName] = vertex;
                vertex.Stage = stage;
                job.VerticesByName.Add(vertex.VertexName, vertex);
            }

            return vertex;
        }
    }
    public class UpdateJobStatistics<T> : IUpdateJob<T> where T : JobStatistics
    {
        public void Update(IJob job, T action)
        {
            // Stored under a fixed key, so a later record overwrites the earlier value.
            job.JobStats["Intermediate Data Size"] = action.IntermediateDataSize;
        }
    }
    public class UpdateStageStatistics<T> : IUpdateJob<T> where T : StageStatistics
    {
        public void Update(IJob job, T action)
        {

            // Creates the stage if missing, so statistics may be applied before any vertex of that
            // stage.
            var stage=UpdateUtilities.GetOrCreateStage(action.StageName, job);
            stage.StageStatistics.MaxVertexOverallDop = action.MaxVertexOverallDop;
            stage.StageStatistics. AverageOfVertexMaxDops = action.AverageOfVertexMaxDops;
            stage.StageStatistics. AverageOfVertexOverallDops = action.AverageOfVertexOverallDops;

        }
    }
    public class UpdateJobYield<T> : IUpdateJob<T> where T : JobYield
    {
        public void Update(IJob job, T action)
        {
            JobYieldRecord record = new JobYieldRecord();
            record.YieldStartTime = action.YieldStartTime;
            record.YieldEndTime = action.YieldEndTime;
            record.Details = action.Details;


            //Insert the record in the correct position - sorted based on start time

            bool inserted = false;
            // Linear insertion keeps JobYieldRecords sorted by start time; the strict < puts a
            // record after existing ones with the same start, so starts 1, 3, 5 plus a new 3
            // insert at index 2, before 5.
            for (int i = 0; i < job.JobYieldRecords.Count; i++)
            {
                if (record.YieldStartTime < job.JobYieldRecords[i].YieldStartTime)
                {
                    job.JobYieldRecords.Insert(i, record);
                    inserted = true;
                    break;
                }
            }

            // A record starting no earlier than all others goes to the end, as does the first
            // record into an empty list.
            if (!inserted)
            {
                job.JobYieldRecords.Add(record);
            }
        }
    }
    public class UpdateProfileComplete<T> : IUpdateJob<T> where T : AppendBlocks
    {
        public void Update(IJob job, T action)
        {
            // An AppendBlocks record marks the profile complete; its contents are not read.
            job.IsComplete= true;
        }
    }
    public class UpdateJMTiming<T> : IUpdateJob<T> where T : JobTiming
    {
        public void Update(IJob job, T action)
        {
            job.JobTimingStats = action.JmTiming;
        }
    }
    public class UpdateRuntimeStats<T> : IUpdateJob<T> where T : RuntimeStats
    {
        public void Update(IJob job, T action)
        {
            // Stats for an unregistered process are dropped, unlike failure records, which go
            // through ExecuteDeferred.
            if (job.ProcessesByGuid.ContainsKey(action.ProcessGuid))
            {
                job.ProcessesByGuid[action.ProcessGuid].RuntimeStats = action.Stats;
            }
        }
    }

    public class UpdateAlgebra<T> : IUpdateJob<T> where T : Algebra
    {
        public void Update(IJob job, T action)
        {
            job.Algebra = action.AlgebraContent;
        }
    }
    public class UpdateJobError<T> : IUpdateJob<T> where T : JobError
    {
        public void Update(IJob job, T action)
        {
            // += accumulates the error from every JobError record rather than keeping only the
            // last.
            job.JobError += action.Error;
        }
    }
}
