namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Options of a feature; None is stored as no Options attribute at all.
    /// </summary>
    public enum FeatureOptions
    {
        None
    }
}
