namespace Ralranor.Licensing.Attributes
{
    /// <summary>
    /// Options of a sub-module; None is stored as no Options attribute at all.
    /// </summary>
    public enum SubModuleOptions
    {
        None
    }
}
