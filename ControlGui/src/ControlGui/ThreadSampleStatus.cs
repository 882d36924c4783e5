namespace ControlGui {
    /// <summary>
    /// TriggerSampleClass status.
    /// </summary>
    public enum ThreadSampleStatus {
        /// <summary>
        /// Waiting is 0, so it is the default of an unset status.
        /// </summary>
        Waiting,
        Playing,
        Stopped
    }
}
