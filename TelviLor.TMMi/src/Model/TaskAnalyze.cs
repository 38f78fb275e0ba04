namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// Holds a name with its fail and success counts.
    /// </summary>
    public class TaskAnalyze
    {
        public string Name { get; set; }
        public int Fail { get; set; }
        public int Succes { get; set; }
    }
}
