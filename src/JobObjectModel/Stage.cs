using System;
using System.Collections.Generic;

namespace JobObjectModel
{
    /// <summary>
    ///     a stage of the job, with its vertices, processes and statistics
    /// </summary>
    public class Stage
    {
        public string StageName { get; set; }
        public IJob Job { get; set; }
        public Dictionary<string, Vertex> Vertices { get; } = new Dictionary<string, Vertex>();
        public Dictionary<Guid, Process> ProcessesDictionary { get; } = new Dictionary<Guid, Process>();
        public StageStatisticsInfo StageStatistics { get; } = new StageStatisticsInfo();
    }
}
