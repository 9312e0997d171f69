namespace JobObjectModel
{
    /// <summary>
    ///     an input stream that a process could not read
    /// </summary>
    public class UnavailableStream
    {
        public string ErrorLine { get; set; }
        public string Stream { get; set; }
        public Process Process { get; set; }
    }
}
