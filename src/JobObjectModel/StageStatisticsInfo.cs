namespace JobObjectModel
{
    /// <summary>
    ///     the degrees of parallelism of a stage
    /// </summary>
    public class StageStatisticsInfo
    {
        public uint MaxVertexOverallDop { get; set; }
        public uint AverageOfVertexMaxDops { get; set; }
        public uint AverageOfVertexOverallDops { get; set; }
    }
}
