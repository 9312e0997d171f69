/*
 * reads the one path given on the command line and parses that file into a Job with
 * ProfileStreamParser.ProfileStreamParser.Parse<Job>, then prints the job as text. It goes from
 * the top down: the job's events, then each stage, each vertex in it and each process of that
 * vertex, with failures and unavailable streams, then the job-wide fields. It returns 2 when it is
 * not given exactly one argument, and 0 after printing.
 */
using System;
using System.IO;
using System.Linq;
using JobObjectModel;

namespace ProfileStreamExample
{
    /// <summary>
    ///     reads a profile stream file and prints the job that it builds
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // a path and nothing more is required; with no arguments or with several, the usage
            // goes to standard error and no file is opened.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <profile stream file>");
                return 2;
            }

            Job job;
            // the using block closes the file as soon as Parse returns, so everything printed
            // below comes from the built Job and not from the stream.
            using (var stream = File.OpenRead(args[0]))
            {
                job = ProfileStreamParser.ProfileStreamParser.Parse<Job>(stream);
            }

            Console.WriteLine("events: " + string.Join(", ", job.JmEvents.Select(e => e.EventName)));
            foreach (var stage in job.StagesByName.Values)
            {
                Console.WriteLine("stage " + stage.StageName);
                foreach (var vertex in stage.Vertices.Values)
                {
                    // UpVertices holds Vertex objects, so only their names are joined here; an
                    // empty list prints nothing after "up:".
                    Console.WriteLine("  vertex " + vertex.VertexName + ", up: " + string.Join(", ", vertex.UpVertices.Select(v => v.VertexName)));
                    foreach (var process in vertex.Versions)
                    {
                        // Runtime prints as TotalSeconds, so a runtime of one minute thirty prints
                        // as 90 s.
                        Console.WriteLine($"    process {process.Guid} on {process.Machine}: {process.ExitStatus}, runtime {process.Runtime.TotalSeconds} s");
                        // failure details print only when FailureType is set; ExitCode and
                        // ErrorStrings are shown beside it.
                        if (process.FailureType != null)
                        {
                            Console.WriteLine($"      failure {process.FailureType}, exit code {process.ExitCode}: {string.Join("; ", process.ErrorStrings)}");
                        }

                        foreach (var unavailable in process.UnavailableStreams)
                        {
                            Console.WriteLine($"      unavailable {unavailable.Stream}: {unavailable.ErrorLine}");
                        }
                    }
                }
            }

            Console.WriteLine("allocation: " + job.Allocation);
            // JobTimingStats is a reference with no initializer on Job, so it is checked for null
            // before its fields are read.
            if (job.JobTimingStats != null)
            {
                Console.WriteLine($"job admitted {job.JobTimingStats.JobAdmitted:s}, graph built {job.JobTimingStats.GraphBuilt:s}, on {job.JobTimingStats.Hostname}");
            }

            // these DateTime fields are values, so ones never set print as the default,
            // 0001-01-01T00:00:00 in the "s" format.
            Console.WriteLine($"graph generation {job.GraphGenerationStartTime:s} to {job.GraphGenerationEndTime:s}");
            Console.WriteLine($"output finalization {job.OutputFinalizationStartTime:s} to {job.OutputFinalizationEndTime:s}");
            Console.WriteLine("yields: " + string.Join(", ", job.JobYieldRecords.Select(y => y.Details)));
            Console.WriteLine("job errors: " + job.JobError);
            Console.WriteLine("complete: " + job.IsComplete);
            return 0;
        }
    }
}
