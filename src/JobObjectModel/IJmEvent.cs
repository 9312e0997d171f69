namespace JobObjectModel
{
    /// <summary>
    ///     an event of the job manager, kept in the job's event list
    /// </summary>
    public interface IJmEvent
    {
        string EventName { get; }
    }
}
