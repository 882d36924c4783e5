namespace ControlGui {
    /// <summary>
    /// Types of triggers.
    /// </summary>
    public enum Trigger {
        /// <summary>
        /// None is fixed at 0; the others follow as 1 to 5.
        /// </summary>
        None = 0,
        Speed,
        SpeedUp,
        SpeedDown,
        Function,
        Schalter
    } ;
}
