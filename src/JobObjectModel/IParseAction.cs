namespace JobObjectModel
{
    /// <summary>
    ///     an event read from one line of the profile stream, that writes itself into the job
    /// </summary>
    public interface IParseAction
    {
        void Update(IJob job);
    }
}
