namespace ControlGui {
    /// <summary>
    /// Types of trigger marks.
    /// </summary>
    public enum MarkTypes {
        /// <summary>
        /// None is 0, so it is the default of an unset field.
        /// </summary>
        None,
        Outer,
        Inner
    }
}
