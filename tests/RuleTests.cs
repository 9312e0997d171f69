/*
 * Checks edge cases of single profile lines, using the Parse and Utc helpers of JobTests: PDT
 * times in the long timing form, lines whose Guid does not parse, empty optional machine fields,
 * and graph lines that are empty or whose vertex name has no bracket. Each test parses a whole
 * stream and inspects the resulting Job, or the exception that Parse throws.
 */
using System;
using System.Reflection;
using Xunit;
using static ProfileStreamParserTests.JobTests;

namespace ProfileStreamParserTests
{
    /// <summary>
    ///     the rules and error paths that the jobs rest on
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void LongTimingLineReadsPdtNeverLongagoAndTheLaterStart()
        {
            // the start command (10:00:11) comes after the start (10:00:10): the process starts at 10:00:11
            var job = Parse("timing,2019-03-01 10:00:00.000 PDT,x," + Guid1 + ",SV3_Out[2],Completed,m4,2019-03-01 10:00:01.000 PDT,2019-03-01 10:00:02.000 PDT,2019-03-01 10:00:03.000 PDT,2019-03-01 10:00:04.000 PDT,2019-03-01 10:00:20.000 PDT,never,1,2,SV2_Aggregate[0]," + Guid3 + ",Retry,2019-03-01 10:00:05.000 PDT,2019-03-01 10:00:07.000 PDT,2019-03-01 10:00:11.000 PDT,2019-03-01 10:00:10.000 PDT,2019-03-01 10:00:19.000 PDT,4096,1500,1,a,b,c,d,e,7,f,longago,2.5,{2019-03-01 10:00:11.000 PDT::2019-03-01 10:00:12.000 PDT;2019-03-01 10:00:13.000 PDT::never}");

            var process = job.ProcessesByGuid[Guid.Parse(Guid1)];
            // PDT is UTC-7, so 10:00:01 PDT is 17:00:01 UTC.
            Assert.Equal(Utc(17, 0, 1), process.VersionCreatedTime.ToUniversalTime());
            Assert.Equal(DateTime.MaxValue, process.HighPriorityTime);
            Assert.Equal(Utc(17, 0, 5), process.ContainerAllocatedTime.ToUniversalTime());
            // From the container allocation at 10:00:05 to 10:00:07 gives the 2-second create
            // latency, and from 10:00:07 to the later start at 10:00:11 gives the 4-second queue
            // latency.
            Assert.Equal(TimeSpan.FromSeconds(2), process.ProcessCreateLatency);
            Assert.Equal(TimeSpan.FromSeconds(4), process.PnQueueLatency);
            // The runtime runs from that start, 10:00:11, to 10:00:19: 8 seconds.
            Assert.Equal(TimeSpan.FromSeconds(8), process.Runtime);
            // The long form adds creator fields after the short timing fields; here the creator is
            // Guid3 and the reason is Retry.
            Assert.Equal((Guid.Parse(Guid3), "Retry"), (process.CreatorGuid, process.CreationReason));
            // The 1500 field is read as milliseconds of CPU time.
            Assert.Equal((4096UL, TimeSpan.FromMilliseconds(1500), 2.5), (process.PeakMemUsage, process.CpuTime, process.TotalIOThrottlingTimeInSeconds));
            Assert.Equal((true, (int?)7), (process.IsDowngradedToDontCare, process.VertexNum));
            // The braced list holds start::end pairs split by ';'; the second pair ends in
            // 'never', read as DateTime.MaxValue.
            Assert.Equal(2, process.PriorityUpgradeEventIntervals.Count);
            Assert.Equal(Utc(17, 0, 12), process.PriorityUpgradeEventIntervals[0].Item2.ToUniversalTime());
            Assert.Equal(DateTime.MaxValue, process.PriorityUpgradeEventIntervals[1].Item2);
        }

        [Fact]
        public void LineWhoseGuidIsNoGuidChangesNoProcess()
        {
            var job = Parse(
                "timing," + Pst + ",x,not-a-guid,SV1_Extract[0],Completed,m1," + Pst + "," + Pst + "," + Pst + "," + Pst + "," + Pst + ",never,100,200",
                "machine," + Pst + ",not-a-guid,m1");

            // When its Guid field does not parse, neither line makes a stage or turns on placement
            // info.
            Assert.Empty(job.StagesByName);
            Assert.False(job.IsPlacementInfoAvailable);
        }

        [Fact]
        public void MachineLineWithEmptyOptionalFieldsGivesNull()
        {
            // The two empty fields after the machine name become null container ids, not empty
            // strings.
            var job = Parse("machine," + Pst + "," + Guid1 + ",m1,,");

            var process = job.ProcessesByGuid[Guid.Parse(Guid1)];
            Assert.Equal("m1", process.Machine);
            Assert.Null(process.YarnContainerId);
            Assert.Null(process.YarnContainerInstanceId);
        }

        [Fact]
        public void GraphLineWithNoDependenciesAndNoDerivationMakesNoVertex()
        {
            // Empty parentheses on both sides leave the graph line without effect on vertices and
            // stages.
            var job = Parse("graph," + Pst + ",SV3_Out[2](),()");

            Assert.Empty(job.VerticesByName);
            Assert.Empty(job.StagesByName);
        }

        [Fact]
        public void GraphVertexNameWithoutBracketIsRefused()
        {
            // A vertex name with no [index] part makes Parse throw AmbiguousMatchException instead
            // of skipping the line.
            Assert.Throws<AmbiguousMatchException>(() => Parse("graph," + Pst + ",Lonely(1),(SV1_Extract[0].1)"));
        }
    }
}
