namespace ControlGui {
    /// <summary>
    /// Trigger playback options.
    /// </summary>
    public enum Options {
        /// <summary>
        /// Once is 0, so an unset option means Once.
        /// </summary>
        Once,
        Loop
    }
}
