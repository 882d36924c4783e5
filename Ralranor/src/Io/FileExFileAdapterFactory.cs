namespace Ralranor.Io
{
  /// <summary>
  /// Factory zum Erstellen von FileExFileAdapter-Objekten.
  /// </summary>
  public sealed class FileExFileAdapterFactory : IFileFactory
  {
    /// <summary>
    /// May be null; it is passed on as is to every adapter created.
    /// </summary>
    private Ralranor.Log.ILogger m_Logger;


    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="logger">Optionale Loggersschnittstelle.</param>
    public FileExFileAdapterFactory(Ralranor.Log.ILogger logger)
    {
      // No validation; a null logger is allowed and handled by the adapters.
      m_Logger = logger;
    } // c'tor

    /// <summary>
    /// Konstruktor.
    /// </summary>
    public FileExFileAdapterFactory() : this(null)
    {
    } // c'tor

    /// <summary>
    /// Erstellt ein IFile-Objekt.
    /// </summary>
    /// <param name="filename">Der Dateiname.</param>
    /// <returns>Die IFile-Schnittstelle.</returns>
    public IFile Create(string filename)
    {
      // A new adapter is made on every call; null or empty names throw from the adapter
      // constructor.
      return new FileExFileAdapter(m_Logger, filename);
    } // Create

  } // FileExFileAdapterFactory
} // Ralranor.Io
