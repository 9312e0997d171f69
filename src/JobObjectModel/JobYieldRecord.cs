using System;

namespace JobObjectModel
{
    /// <summary>
    ///     a time span in which the job yielded
    /// </summary>
    public class JobYieldRecord
    {
        public DateTime YieldStartTime { get; set; }
        public DateTime YieldEndTime { get; set; }
        public string Details { get; set; }
    }
}
