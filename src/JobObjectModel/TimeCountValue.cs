using System;

namespace JobObjectModel
{
    /// <summary>
    ///     a count sampled at a time
    /// </summary>
    public class TimeCountValue
    {
        public DateTime TimeStamp { get; set; }
        public int InstanceCount { get; set; }
    }
}
