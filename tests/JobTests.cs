/*
 * Builds small profile streams line by line, runs them through ProfileStreamParser.Parse into a
 * Job, and checks the stages, vertices, processes and job fields that the lines produce. Parse
 * joins the given lines into a UTF-8 memory stream. Utc gives the expected UTC instant on the test
 * day, because the lines carry PST (UTC-8) times and the assertions compare ToUniversalTime
 * results. The last test calls ProfileStreamHandler directly to check how a single line is routed
 * by its first comma-separated word. RuleTests imports these helpers and constants statically.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using JobObjectModel;
using ProfileStreamParser;
using Xunit;

namespace ProfileStreamParserTests
{
    /// <summary>
    ///     one test a job of the library, each through ProfileStreamParser.Parse or the handler
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Used as the line timestamp wherever the exact time is not asserted; as PST it is
        /// 18:00:00 UTC.
        /// </summary>
        internal const string Pst = "2019-03-01 10:00:00.000 PST";
        /// <summary>
        /// Fixed Guid strings for processes; tests turn them back with Guid.Parse to look processes
        /// up in job.ProcessesByGuid.
        /// </summary>
        internal const string Guid1 = "11111111-1111-1111-1111-111111111111";
        internal const string Guid2 = "22222222-2222-2222-2222-222222222222";
        internal const string Guid3 = "33333333-3333-3333-3333-333333333333";

        internal static Job Parse(params string[] lines)
        {
            // Lines are joined with '\n' and no trailing newline, so the last line ends where the
            // stream ends.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
            return ProfileStreamParser.ProfileStreamParser.Parse<Job>(stream);
        }

        /// <returns>the time of day on 2019-03-01 in UTC</returns>
        internal static DateTime Utc(int hour, int minute, int second)
        {
            // DateTimeKind.Utc lets Assert.Equal match the values the tests convert with
            // ToUniversalTime.
            return new DateTime(2019, 3, 1, hour, minute, second, DateTimeKind.Utc);
        }

        [Fact]
        public void ParseKeepsOneEventPerRecognisedLineInOrder()
        {
            // The first word of each line picks its parser; the unknown line yields no event, so
            // two events remain, in line order.
            var job = Parse("allocation," + Pst + ",10", "unknown," + Pst + ",foo", "jobError," + Pst + ",E1");

            // Event names differ in form: the allocation event reports ReadAllocation, while the
            // job error reports jobError.
            Assert.Equal(new[] { "ReadAllocation", "jobError" }, job.JmEvents.Select(e => e.EventName));
        }

        [Fact]
        public void ProcessesLandOnTheirVerticesAndStages()
        {
            // Two creation lines make two processes of stage SV1_Extract, on vertices [0] and [1];
            // the timing, machine and runtimestats lines then all add to the first process through
            // Guid1.
            var job = Parse(
                "creation," + Pst + ",x,SV1_Extract[0],x,,0,1,Initial,x,m1," + Guid1,
                "creation," + Pst + ",x,SV1_Extract[1],x,,0,2,Initial,x,m2," + Guid2,
                "timing," + Pst + ",x," + Guid1 + ",SV1_Extract[0],Completed,m1,2019-03-01 10:00:01.000 PST,2019-03-01 10:00:02.000 PST,2019-03-01 10:00:03.000 PST,2019-03-01 10:00:04.000 PST,2019-03-01 10:00:10.000 PST,never,100,200",
                "machine," + Pst + "," + Guid1 + ",m9,c1,SV1_Extract[0],1,i1",
                "runtimestats," + Pst + ",x," + Guid1 + ",<stats/>");

            var stage = job.StagesByName["SV1_Extract"];
            var first = job.ProcessesByGuid[Guid.Parse(Guid1)];
            var second = job.ProcessesByGuid[Guid.Parse(Guid2)];
            Assert.Equal(new[] { first }, job.VerticesByName["SV1_Extract[0]"].Versions);
            Assert.Equal(new[] { second }, job.VerticesByName["SV1_Extract[1]"].Versions);
            Assert.Same(stage, first.Vertex.Stage);
            Assert.Equal(2, stage.ProcessesDictionary.Count);
            Assert.Equal("m2", second.Machine);
            Assert.Equal("Initial", second.CreationReason);

            // The creation line gave the first process machine m1; the later machine line replaces
            // it with m9 and adds the container ids.
            Assert.Equal(("m9", "c1", "i1"), (first.Machine, first.YarnContainerId, first.YarnContainerInstanceId));
            Assert.Equal("Completed", first.ExitStatus);
            // 10:00:01 PST is 18:00:01 UTC; the 'never' field reads as DateTime.MaxValue.
            Assert.Equal(Utc(18, 0, 1), first.VersionCreatedTime.ToUniversalTime());
            Assert.Equal(DateTime.MaxValue, first.HighPriorityTime);
            // The timestamps 10:00:01, :02, :03 and :04 are one second apart, giving the three
            // one-second latencies below.
            Assert.Equal(TimeSpan.FromSeconds(1), first.ScheduleLatency);
            Assert.Equal(TimeSpan.FromSeconds(1), first.ProcessCreateLatency);
            Assert.Equal(TimeSpan.FromSeconds(1), first.PnQueueLatency);
            // From 10:00:04 to 10:00:10 is the 6-second runtime.
            Assert.Equal(TimeSpan.FromSeconds(6), first.Runtime);
            Assert.Equal((100UL, 200UL), (first.TotalDataRead, first.TotalDataWritten));
            Assert.Equal("<stats/>", first.RuntimeStats);
            // After the machine line IsPlacementInfoAvailable is true; RuleTests shows that a
            // machine line with a bad Guid leaves it false.
            Assert.True(job.IsPlacementInfoAvailable);
        }

        /// <summary>
        /// Runs with the failure lines both before and after the timing line that names the
        /// process, checking that the result does not depend on line order.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FailuresEndOnTheProcess(bool failureBeforeTiming)
        {
            var failures = new[]
            {
                "vertexFailureDetails," + Pst + "," + Guid3 + ",Failed,UserError,-2,bad row",
                "inputUnavailable," + Pst + "," + Guid3 + ",a,b,c,/in/x.ss,missing stream",
            };
            var timing = "timing," + Pst + ",x," + Guid3 + ",SV2_Aggregate[0],Failed,m3,2019-03-01 10:00:11.000 PST,never,never,never,2019-03-01 10:00:12.000 PST,never,0,0";
            // When failureBeforeTiming is true the timing line is appended, so both failure lines
            // name Guid3 before the timing line has placed it on a vertex.
            var job = failureBeforeTiming ? Parse(failures.Append(timing).ToArray()) : Parse(failures.Prepend(timing).ToArray());

            var process = job.ProcessesByGuid[Guid.Parse(Guid3)];
            // The vertexFailureDetails fields Failed, UserError and -2 land as exit status,
            // failure type and exit code, and its last field becomes the single error string.
            Assert.Equal(("-2", "Failed", "UserError"), (process.ExitCode, process.ExitStatus, process.FailureType));
            Assert.Equal(new[] { "bad row" }, process.ErrorStrings);
            var unavailable = Assert.Single(process.UnavailableStreams);
            // Of the inputUnavailable fields, only the stream path and the message are asserted.
            Assert.Equal(("/in/x.ss", "missing stream"), (unavailable.Stream, unavailable.ErrorLine));
            // The unavailable stream points back to the same process object that lists it.
            Assert.Same(process, unavailable.Process);
        }

        [Fact]
        public void GraphLinksVerticesAndMakesUnseenUpstreamStages()
        {
            // Only SV1_Extract[0] has a creation line; SV0_Read[3] appears only as a dependency in
            // the graph line.
            var job = Parse(
                "creation," + Pst + ",x,SV1_Extract[0],x,,0,1,Initial,x,m1," + Guid1,
                "graph," + Pst + ",SV2_Aggregate[0](1),(SV1_Extract[0].1*SV0_Read[3].1)");

            // Stages are looked up by the vertex name without its [index] part.
            var vertex = job.StagesByName["SV2_Aggregate"].Vertices["SV2_Aggregate[0]"];
            var read = job.StagesByName["SV0_Read"].Vertices["SV0_Read[3]"];
            // UpVertices keeps the order of the dependency list, which is split on '*', and reuses
            // the SV1_Extract[0] vertex already made by the creation line.
            Assert.Equal(new[] { job.VerticesByName["SV1_Extract[0]"], read }, vertex.UpVertices);
            // Each link is two-way: every upstream vertex lists this vertex as its only downstream
            // vertex.
            Assert.All(vertex.UpVertices, up => Assert.Equal(new[] { vertex }, up.DownVertices));
            // The vertex made for the unseen SV0_Read stage is the same object as the one in the
            // job-wide index.
            Assert.Same(read, job.VerticesByName["SV0_Read[3]"]);
        }

        [Fact]
        public void JobTimelineIsRecorded()
        {
            // jmtiming gives admitted 09:00:00 and graph built 09:00:30 PST, that is 17:00:00 and
            // 17:00:30 UTC, then 'never' for the other two times, then host and application id.
            var job = Parse(
                "jmtiming," + Pst + ",2019-03-01 09:00:00.000 PST,2019-03-01 09:00:30.000 PST,never,never,jmhost,app_1",
                "graphGeneration," + Pst + ",2019-03-01 09:00:00.000 PST,2019-03-01 09:01:00.000 PST",
                "outputCreation," + Pst + ",2019-03-01 11:00:00.000 PST,2019-03-01 11:01:00.000 PST",
                "jobYield," + Pst + ",2019-03-01 10:30:00.000 PST,2019-03-01 10:31:00.000 PST,second",
                "jobYield," + Pst + ",2019-03-01 10:20:00.000 PST,2019-03-01 10:21:00.000 PST,first",
                "EndOfFile," + Pst + ",Dropped 3 blocks");

            var timing = job.JobTimingStats;
            Assert.Equal((Utc(17, 0, 0), Utc(17, 0, 30)), (timing.JobAdmitted.ToUniversalTime(), timing.GraphBuilt.ToUniversalTime()));
            Assert.Equal((DateTime.MaxValue, DateTime.MaxValue), (timing.OutputAvailable, timing.JobFinished));
            Assert.Equal(("jmhost", "app_1"), (timing.Hostname, timing.YarnApplicationId));
            Assert.Equal((Utc(17, 0, 0), Utc(17, 1, 0)), (job.GraphGenerationStartTime.ToUniversalTime(), job.GraphGenerationEndTime.ToUniversalTime()));
            // outputCreation at 11:00 and 11:01 PST is 19:00 and 19:01 UTC.
            Assert.Equal((Utc(19, 0, 0), Utc(19, 1, 0)), (job.OutputFinalizationStartTime.ToUniversalTime(), job.OutputFinalizationEndTime.ToUniversalTime()));
            Assert.Equal(new[] { "first", "second" }, job.JobYieldRecords.Select(y => y.Details));
            Assert.Equal(Utc(18, 21, 0), job.JobYieldRecords[0].YieldEndTime.ToUniversalTime());
            Assert.Equal(3UL, ((AppendBlocks)job.JmEvents.Last()).Dropped);
            Assert.True(job.IsComplete);
        }

        [Fact]
        public void JobAndStageStatisticsAreRecorded()
        {
            var job = Parse(
                "allocation," + Pst + ",10",
                "stats," + Pst + ",12345",
                "stagestats," + Pst + ",SV1_Extract,4,2,3",
                "congestionControl," + Pst + ",x,x,5,x,BackOffDOPInsideWindow",
                "congestionControl,2019-03-01 10:05:00.000 PST,x,x,3,x,BackOffDOPOutsideWindow",
                "object counts," + Pst + ",tag=a,vertices=3,edges=2,records=5");

            Assert.Equal(10u, job.Allocation);
            // The single number of a stats line is stored under the key Intermediate Data Size.
            Assert.Equal(12345UL, job.JobStats["Intermediate Data Size"]);
            var statistics = job.StagesByName["SV1_Extract"].StageStatistics;
            Assert.Equal((4u, 2u, 3u), (statistics.MaxVertexOverallDop, statistics.AverageOfVertexMaxDops, statistics.AverageOfVertexOverallDops));
            Assert.Equal(new[] { 5, 3 }, job.CongestionStats.Select(c => c.InstanceCount));
            Assert.Equal(Utc(18, 5, 0), job.CongestionStats[1].TimeStamp.ToUniversalTime());
            Assert.Equal((1, 1), (job.CongestionControlBackOffWithinWindowCount, job.CongestionControlBackOffOutsideWindowCount));
            // 'object counts' is a head word containing a space; its key=value fields fill the tag
            // and the vertex, edge and record counts of an ObjectCount event.
            var counts = Assert.IsType<ObjectCount>(job.JmEvents.Last());
            Assert.Equal(("a", 3UL, 2UL, 5UL), (counts.Tag, counts.VertexCount, counts.EdgeCount, counts.ExecutionRecordCount));
        }

        [Fact]
        public void AlgebraIsReindentedAndJobErrorsAppended()
        {
            // The first error already ends in ';', and the two are joined with no separator added.
            var job = Parse("algebra," + Pst + ",<a><b>x</b></a>", "jobError," + Pst + ",E1;", "jobError," + Pst + ",E2");

            // Each child element goes on its own line, indented one tab; EndsWith allows for any
            // text before the root element.
            Assert.EndsWith("<a>\n\t<b>x</b>\n</a>", job.Algebra);
            Assert.Equal("E1;E2", job.JobError);
        }

        [Fact]
        public void HandlerParsesOneLineWithTheParserOfItsHeadWord()
        {
            // Default() has the built-in head words, so allocation parses to ReadAllocation with
            // the value 7, and an unknown head gives null rather than an exception.
            var handler = ProfileStreamHandler.Default();
            var allocation = Assert.IsType<ReadAllocation>(handler.ParseProfileStreamLine("allocation," + Pst + ",7"));
            Assert.Equal(7u, allocation.allocation);
            Assert.Null(handler.ParseProfileStreamLine("unknown," + Pst + ",7"));

            // A handler made with new starts without the built-in parsers: only 'mine' is known,
            // so 'allocation' now returns null.
            var own = new ProfileStreamHandler();
            own.AddParser("mine", new OwnParser());
            Assert.IsType<ObjectCount>(own.ParseProfileStreamLine("mine," + Pst));
            Assert.Null(own.ParseProfileStreamLine("allocation," + Pst + ",7"));
        }

        /// <summary>
        /// Returns an empty ObjectCount for any line, which is enough to show that the handler
        /// chose this parser by its head word.
        /// </summary>
        private class OwnParser : IParseLine
        {
            public IParseAction ParseLine(string[] line)
            {
                return new ObjectCount();
            }
        }
    }
}
