/*
 * Turns a profile stream into a job object: Parse reads the stream line by line, hands each line
 * to the default ProfileStreamHandler, and for every action it returns applies that action to the
 * job and also records it as an event. Each IParseLine class turns one line, given as an array of
 * strings, into a typed record whose fields come from fixed positions, with later positions read
 * only when the array is long enough. Most records are built with an IUpdateJob object that
 * carries out their changes to the job, so reading a line and changing the job stay separate
 * steps, both done during the single pass in Parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using JobObjectModel;
using System.Linq;

namespace ProfileStreamParser
{
    /// <summary>
    ///     this class parse stream, one line at a time , update the IJob
    /// </summary>
    public static class ProfileStreamParser
    {
        /// <param name="profileStream"> profile stream </param>
        /// <returns>Job</returns>
        public static T Parse<T>(Stream profileStream) where T : IJob, new()
        {
            // A fresh job from the parameterless constructor required by the new() constraint; it
            // is the only state the loop changes and it is returned whole once the stream ends.
            T job = new T();

            var handler = ProfileStreamHandler.Default();

            // Disposing the reader at the end of the block also closes profileStream, so the
            // caller cannot read the stream after Parse returns.
            using (StreamReader sr = new StreamReader(profileStream))
            {
                String line;
                // ReadLine returns null only at end of stream; an empty line comes back as an
                // empty string and is still passed to the handler.
                while ((line = sr.ReadLine()) != null)
                {
                    IParseAction action = handler.ParseProfileStreamLine(line);
                    // A null action means the handler produced nothing for this line, which is
                    // then skipped without changing the job.
                    if (action != null)
                    {
                        // The job is updated before the event is stored, and every returned action
                        // must also implement IJmEvent, because the cast throws
                        // InvalidCastException otherwise.
                        action.Update(job);
                        job.JmEvents.Add((IJmEvent)action);
                    }
                }
            }
            return job;
        }
    }

    public class ParseReadAllocation : IParseLine
    {
        private readonly UpdateJobReadAllocation<ReadAllocation> _update = new UpdateJobReadAllocation<ReadAllocation>();

        /// <param name="line"> one parse item </param>
        /// <returns>readallocation</returns>
        public IParseAction ParseLine(string[] line)
        {
            // The allocation is position 2 read as an unsigned integer; a negative or non-numeric
            // value makes uint.Parse throw out of ParseLine.
            ReadAllocation action = new ReadAllocation(this._update);
            action.allocation = uint.Parse(line[2],CultureInfo.InvariantCulture);
            return action;
        }
    }

    /// <summary>
    /// It parsers the vertex dependencies
    /// </summary>
    public class ParseGraphInfo : IParseLine
    {
        private readonly UpdateJobGraphInfo<GraphInfo> _update = new UpdateJobGraphInfo<GraphInfo>();

        /// <param name="line"> one parse item </param>
        /// <returns>GraphInfo</returns>
        public IParseAction ParseLine(string[] line)
        {
            // ie. SV2_Partition_luid[5,6].6
            string vertexName = line[2];

            // Position 3 holds the dependency list in parentheses, separated by '*':
            // "(A[0].1*B[2].1)" becomes ["A[0].1", "B[2].1"], while "()" becomes one empty string,
            // which UpdateJobGraphInfo treats as having no dependency.
            string dependencies = line[3].Trim(new char[] { '(', ')' });
            GraphInfo action = new GraphInfo(this._update);
            action.dependencies = new List<string>(dependencies.Split('*'));
            // The vertex name in position 2 ends with a parenthesized derivation count, which is
            // cut off here; a name without '(' makes LastIndexOf return -1 and Substring throw.
            action.vertexName = vertexName.Substring(0, vertexName.LastIndexOf('('));
            action.derivationCount = 0;

            var derivationCountStart = vertexName.LastIndexOf('(');
            var derivationCountEnd = vertexName.LastIndexOf(')');
            // The count is parsed only when something lies between the last '(' and the last ')':
            // for "SV1_Extract[3](2)" start and end are 14 and 16, so the single character "2" is
            // read; "()", a ')' before '(' or a failed TryParse leave the count at 0.
            if (derivationCountStart + 1 < derivationCountEnd)
            {
                Int32.TryParse(vertexName.Substring(derivationCountStart + 1, derivationCountEnd - derivationCountStart - 1), out action.derivationCount);
            }

            return action;
        }
    }

    public class ParseVertexCreation : IParseLine
    {
        private readonly UpdateJobVertexCreation<VertexCreation> _update = new UpdateJobVertexCreation<VertexCreation>();

        /// <param name="line"> one parse item </param>
        /// <returns>vertexcreation</returns>
        public IParseAction ParseLine(string[] line)
        {
            // The stage name is everything before the first '[' of the created vertex in position
            // 3, so "SV3_Agg[4]" gives "SV3_Agg"; without '[', or with it at index 0, the whole
            // name is used.
            int dotIndex = line[3].IndexOf('[');
            // Positions 1 to 8 are read unconditionally, so a shorter line throws;
            // useParentEndTime is true only when position 6 is exactly the integer 1.
            VertexCreation action = new VertexCreation(this._update)
            {
                createTime = Utilities.ParseCosmosDateTime(line[1]),
                createdVertex = line[3],
                stageName = dotIndex > 0 ? line[3].Substring(0, dotIndex) : line[3],
                parentGuid = line[5],
                useParentEndTime = int.Parse(line[6], CultureInfo.InvariantCulture) == 1,
                currentProcessRunningCount = int.Parse(line[7], CultureInfo.InvariantCulture),
                reason = line[8],
            };

            // Machine and process GUID are read only from lines of 12 or more items; otherwise
            // guid is not assigned here, and UpdateJobVertexCreation acts only when guid parses as
            // a GUID.
            if (line.Count() >= 12)
            {
                action.machine = line[10];
                action.guid = line[11];
            }

            return action;
        }
    }
    public class ParseInputUnavailable : IParseLine
    {
        private readonly UpdateJobInputUnavailable<InputUnavailable> _update = new UpdateJobInputUnavailable<InputUnavailable>();

        public IParseAction ParseLine(string[] line)
        {
            // Position 2 is the process GUID, 6 the stream and 7 the error message; the positions
            // in between are not read.
            InputUnavailable action = new InputUnavailable(this._update);
            action.stream = line[6];
            action.message = line[7];
            action.guid = line[2];
            return action;
        }
    }
    public class ParseFailureDetails : IParseLine
    {
        private readonly UpdateJobFailureDetails<FailureDetails> _update = new UpdateJobFailureDetails<FailureDetails>();
        public IParseAction ParseLine(string[] line)
        {
            // Positions 2 to 6 map in order to GUID, status, failure type, exit code and error
            // text, all kept as strings; the update parses only the GUID.
            FailureDetails action = new FailureDetails(this._update);
            action.guid = line[2];
            action.status = line[3];
            action.failureType = line[4];
            action.exitCode = line[5];
            action.errorString = line[6];

            return action;
        }
    }
    public class ParseMachineNameMap : IParseLine
    {
        private readonly UpdateMachineName<MachineNameMap> _update = new UpdateMachineName<MachineNameMap>();

        /// <param name="line"> one parse item </param>
        /// <returns>machinenamemap</returns>
        public IParseAction ParseLine(string[] line)
        {
            MachineNameMap action = new MachineNameMap(this._update);
            action.Guid = line[2];
            action.Machine = line[3];
            // Positions 4 to 7 are optional, and a short line leaves the container and vertex
            // fields null.
            action.YarnContainerId = FindItemIfExists(line, 4);
            action.VertexName = FindItemIfExists(line, 5);
            action.VertexVersion = FindItemIfExists(line, 6);
            action.YarnContainerInstanceId = FindItemIfExists(line, 7);

            return action;
        }

        /// <summary>
        /// Returns null when index is past the end or the item is empty, e.g. index 5 on a 5-item
        /// line fails Length &lt; 6, so a missing field and a blank one look the same to the
        /// update.
        /// </summary>
        private string FindItemIfExists(string[] lineItems, uint index)
        {
            if (lineItems.Length < (index + 1) || lineItems[index] == string.Empty)
            {
                return null;
            }
            return lineItems[index];
        }
    }

    /// <summary>
    ///     job timing statistics and error diagnose
    /// </summary>
    public class ParseApplyTiming : IParseLine
    {
        private readonly UpdateJobTiming<ApplyTiming> _update = new UpdateJobTiming<ApplyTiming>();

        /// <param name="line"> one parse item </param>
        /// <returns>applytiming</returns>
        public IParseAction ParseLine(string[] line)
        {
            // As in ParseVertexCreation, the stage name is the part of the vertex name in position
            // 4 before its first '['.
            int dotIndex = line[4].IndexOf('[');
            // Positions 3 to 7, 11, 13 and 14 are read unconditionally, so a line shorter than 15
            // items throws here.
            ApplyTiming action = new ApplyTiming(this._update)
            {
                Guid = line[3],
                VertexName = line[4],
                StageName = dotIndex > 0 ? line[4].Substring(0, dotIndex) : line[4],

                ExitStatus = line[5],
                Machine = line[6],
                VersionCreatedTime = Utilities.ParseCosmosDateTime(line[7]),

                ProcessCompleteTime = Utilities.ParseCosmosDateTime(line[11]),
                TotalDataRead = UInt64.Parse(line[13],CultureInfo.InvariantCulture),
                TotalDataWritten = UInt64.Parse(line[14], CultureInfo.InvariantCulture),
            };

            // Start, queued and create-start times are parsed backward from the completion time,
            // each call receiving the time just parsed for the following step, so these three
            // lines must run in this order after the initializer.
            action.ProcessStartTime = Utilities.ParseCosmosDateTime(line[10], action.ProcessCompleteTime);
            action.ProcessQueuedTime = Utilities.ParseCosmosDateTime(line[9], action.ProcessStartTime);
            action.ProcessCreateStartTime = Utilities.ParseCosmosDateTime(line[8], action.ProcessQueuedTime);
            // HighPriorityTime and all Pn times below pass DateTime.MaxValue as the second
            // argument, and later code treats a MaxValue result as a missing time.
            action.HighPriorityTime = Utilities.ParseCosmosDateTime(line[12], DateTime.MaxValue);

            // Time from version creation to process-create start; it is not clamped, so it is
            // negative when create-start is the earlier time.
            action.ScheduleLatency = action.ProcessCreateStartTime - action.VersionCreatedTime;

            // Creator vertex, GUID and reason need all of positions 15 to 17, so a 16- or 17-item
            // line sets none of them.
            if (line.Length >= 18)
            {
                action.CreatorVertexName = line[15];
                action.CreatorGuid = line[16];
                action.CreationReason = line[17];
            }

            // Lines of 23 or more items carry the Pn times, from which the three latencies are
            // rebuilt; shorter lines use differences of the plain times in the else branch.
            if (line.Length >= 23)
            {
                action.PnProcessCreateStartTime = Utilities.ParseCosmosDateTime(line[18], DateTime.MaxValue);
                action.PnProcessQueuedTime = Utilities.ParseCosmosDateTime(line[19], DateTime.MaxValue);
                action.PnProcessStartCommandReceiveTime = Utilities.ParseCosmosDateTime(line[20], DateTime.MaxValue);
                action.PnProcessStartTime = Utilities.ParseCosmosDateTime(line[21], DateTime.MaxValue);
                action.PnProcessCompleteTime = Utilities.ParseCosmosDateTime(line[22], DateTime.MaxValue);
                // startTime is the later of the Pn start and the start-command receive time, so if
                // either is MaxValue the result is MaxValue and counts as missing.
                DateTime startTime = DateTime.Compare(action.PnProcessStartTime, action.PnProcessStartCommandReceiveTime) >= 0 ? action.PnProcessStartTime : action.PnProcessStartCommandReceiveTime;

                // Each latency stays zero unless both of its end points are present.
                action.ProcessCreateLatency = TimeSpan.Zero;
                action.PnQueueLatency = TimeSpan.Zero;
                action.Runtime = TimeSpan.Zero;

                // Create latency runs to the queued time, or to completion when there is no queued
                // time: create-start 10:00:00 and queued 10:00:02 give 2 seconds.
                if (action.PnProcessCreateStartTime != DateTime.MaxValue)
                {
                    if (action.PnProcessQueuedTime != DateTime.MaxValue)
                    {
                        action.ProcessCreateLatency = action.PnProcessQueuedTime - action.PnProcessCreateStartTime;
                    }
                    else if (action.PnProcessCompleteTime != DateTime.MaxValue)
                    {
                        action.ProcessCreateLatency = action.PnProcessCompleteTime - action.PnProcessCreateStartTime;
                    }
                }

                // Queue latency ends at startTime, or at completion when there is no start: queued
                // 10:00:02, start 10:00:05 and receive 10:00:04 give startTime 10:00:05 and 3
                // seconds.
                if (action.PnProcessQueuedTime != DateTime.MaxValue)
                {
                    if (startTime != DateTime.MaxValue)
                    {
                        action.PnQueueLatency = startTime - action.PnProcessQueuedTime;
                    }
                    else if (action.PnProcessCompleteTime != DateTime.MaxValue)
                    {
                        action.PnQueueLatency = action.PnProcessCompleteTime - action.PnProcessQueuedTime;
                    }
                }

                // Runtime needs both completion and startTime: completion 10:01:05 against that
                // startTime gives 60 seconds.
                if (action.PnProcessCompleteTime != DateTime.MaxValue && startTime != DateTime.MaxValue)
                {
                    action.Runtime = action.PnProcessCompleteTime - startTime;
                }
            }
            else
            {
                // Without Pn times the latencies are plain differences of the chained times above,
                // with no MaxValue checks.
                action.ProcessCreateLatency = action.ProcessQueuedTime - action.ProcessCreateStartTime;
                action.PnQueueLatency = action.ProcessStartTime - action.ProcessQueuedTime;
                action.Runtime = action.ProcessCompleteTime - action.ProcessStartTime;
            }

            // Positions 23 to 25 are optional: peak memory, user CPU time in milliseconds (1500
            // becomes 1.5 seconds) and a priority that marks the vertex downgraded when non-zero;
            // each falls back to 0, zero time or false.
            if (line.Length >= 24)
            {
                action.PeakMemUsage = UInt64.Parse(line[23],CultureInfo.InvariantCulture);
            }
            else
            {
                action.PeakMemUsage = 0;
            }

            if (line.Length >= 25)
            {
                UInt64 userTime = UInt64.Parse(line[24], CultureInfo.InvariantCulture);
                action.CpuTime = TimeSpan.FromMilliseconds(userTime);
            }
            else
            {
                action.CpuTime = TimeSpan.Zero;
            }

            if (line.Length >= 26)
            {
                UInt32 vertexNodePriority = UInt32.Parse(line[25], CultureInfo.InvariantCulture);
                action.IsDowngradedToDontCare = vertexNodePriority != 0;
            }
            else
            {
                action.IsDowngradedToDontCare = false;
            }

            // VertexNum stays null rather than 0 when position 31 is absent, so a missing number
            // differs from zero.
            if (line.Length >= 32)
            {
                action.VertexNum = Int32.Parse(line[31], CultureInfo.InvariantCulture);
            }
            else
            {
                action.VertexNum = null;
            }
            if (line.Length >= 34)
            {
                // Reachable only with at least 34 items, so PnProcessCreateStartTime has already
                // been parsed in the 23-item branch and is passed as both extra arguments.
                action.ContainerAllocatedTime = Utilities.ParseCosmosDateTime(line[33], action.PnProcessCreateStartTime, action.PnProcessCreateStartTime);
            }

            if (line.Length >= 35)
            {
                action.TotalIOThrottlingTimeInSeconds = Double.Parse(line[34], CultureInfo.InvariantCulture);
            }

            if (line.Length >= 36)
            {
                // Position 35 lists priority-upgrade intervals as "{start::end;start::end}":
                // braces are trimmed, empty entries dropped, and an entry that does not split into
                // exactly two times is skipped.
                var intervals = line[35];
                intervals = intervals.Trim('{','}');
                var intervalArray = intervals.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var interval in intervalArray)
                {
                    var timeString = interval.Split(new [] {"::"}, StringSplitOptions.None);
                    if (timeString.Length == 2)
                    {
                        // Both halves are parsed with MaxValue as the second argument, like the
                        // other optional times, then added as a (start, end) tuple.
                        var time = timeString.Select((timestr) => Utilities.ParseCosmosDateTime(timestr, DateTime.MaxValue)).ToArray();
                        action.PriorityUpgradeEventIntervals.Add(Tuple.Create(time[0], time[1]));
                    }
                }
            }
            
            return action;
        }
    }

    public class ParseStageStatistics : IParseLine
    {
        private static readonly UpdateStageStatistics<StageStatistics> _update = new UpdateStageStatistics<StageStatistics>();

        /// <param name="line"> one parse item </param>
        /// <returns>stagestatistics</returns>
        public IParseAction ParseLine(string[] line)
        {
            StageStatistics action = new StageStatistics(_update);
            action.StageName = line[2];
            // Stage name and three degree-of-parallelism figures come from positions 2 to 5;
            // Convert.ToUInt32 throws on text that is not a non-negative integer.
            action.MaxVertexOverallDop = Convert.ToUInt32(line[3],CultureInfo.InvariantCulture);
            action.AverageOfVertexMaxDops = Convert.ToUInt32(line[4], CultureInfo.InvariantCulture);
            action.AverageOfVertexOverallDops = Convert.ToUInt32(line[5], CultureInfo.InvariantCulture);

            return action;
        }
    }
    public class ParseObjectCount : IParseLine
    {
        public IParseAction ParseLine(string[] line)
        {
            // Built without an update object; each field keeps only the text after its last '=',
            // so "VertexCount=42" yields 42 and a field with no '=' is used whole.
            ObjectCount action = new ObjectCount();
            action.Tag = line[2].Split('=').Last();
            action.VertexCount = Convert.ToUInt64(line[3].Split('=').Last(), CultureInfo.InvariantCulture);
            action.EdgeCount = Convert.ToUInt64(line[4].Split('=').Last(), CultureInfo.InvariantCulture);
            action.ExecutionRecordCount = Convert.ToUInt64(line[5].Split('=').Last(), CultureInfo.InvariantCulture);

            return action;
        }
    }

    public class ParseGraphGeneration : IParseLine
    {
        private readonly UpdateGraphGeneration<GraphGeneration> _update = new UpdateGraphGeneration<GraphGeneration>();

        public IParseAction ParseLine(string[] line)
        {
            GraphGeneration graphGeneration = new GraphGeneration(this._update);
            // Positions 2 and 3 are the start and end of graph generation; ParseOutputCreation
            // reads the same layout for output finalization.
            graphGeneration.StartTime = Utilities.ParseCosmosDateTime(line[2]);
            graphGeneration.EndTime = Utilities.ParseCosmosDateTime(line[3]);
            return graphGeneration;
        }
    }
    public class ParseOutputCreation : IParseLine
    {
        private readonly UpdateOutputCreation<OutputCreation> _update = new UpdateOutputCreation<OutputCreation>();

        public IParseAction ParseLine(string[] line)
        {
            OutputCreation outputCreation = new OutputCreation(this._update);
            outputCreation.StartTime = Utilities.ParseCosmosDateTime(line[2]);
            outputCreation.EndTime = Utilities.ParseCosmosDateTime(line[3]);
            return outputCreation;
        }
    }
    public class ParseJobStatistics : IParseLine
    {
        private static readonly UpdateJobStatistics<JobStatistics> _update = new UpdateJobStatistics<JobStatistics>();
        public IParseAction ParseLine(string[] line)
        {
            JobStatistics jobStatistics = new JobStatistics(_update);
            // Position 2 is the intermediate data size, which UpdateJobStatistics stores under a
            // fixed key.
            jobStatistics.IntermediateDataSize = Convert.ToUInt64(line[2],CultureInfo.InvariantCulture);
            return jobStatistics;
        }
    }
}
