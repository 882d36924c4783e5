namespace ControlGui {
    /// <summary>
    /// Trigger Editor modes.
    /// </summary>
    public enum EditorModes {
        /// <summary>
        /// Values are implicit, 0 to 3 in declaration order; reordering changes them.
        /// </summary>
        Add,
        Delete,
        Properties,
        SetBlock
    }
}
