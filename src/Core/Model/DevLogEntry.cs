namespace Core.Model
{
    /// <summary>
    /// A developer log line handed to the loggers.
    /// </summary>
    public class DevLogEntry
    {
        public string level { get; set; }
        public string file { get; set; }
        public string message { get; set; }
    }
}
