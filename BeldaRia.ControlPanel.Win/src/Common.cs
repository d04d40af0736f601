namespace BeldaRia.ControlPanel.Win
{
    /// <summary>
    /// What the logger adds to every entry the control panel writes.
    /// </summary>
    public class Common<T>
    {
        public Common(T version)
        {
            Version = version;
        }

        public T Version { get; private set; }
    }
}
