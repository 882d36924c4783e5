namespace Ralranor.Scheduler
{
    /// <summary>
    /// Vergleich der Startzeiten bei JobCollection.Find. Span prüft, ob die Zeit im
    /// Startfenster (untere bis obere Grenze) eines Jobs liegt.
    /// </summary>
    public enum TimeMatch
    {
        LessThan,
        LessOrEqual,
        GreaterThan,
        GreaterOrEqual,
        Extact,
        Span
    }
}
