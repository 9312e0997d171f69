using System;

namespace JobObjectModel
{
    /// <summary>
    ///     the job's timeline as the job manager reports it
    /// </summary>
    public class JobManagerServiceTiming
    {
        public DateTime JobAdmitted { get; set; }
        public DateTime GraphBuilt { get; set; }
        public DateTime OutputAvailable { get; set; }
        public DateTime JobFinished { get; set; }
        public string Hostname { get; set; }
        public string YarnApplicationId { get; set; }
    }
}
