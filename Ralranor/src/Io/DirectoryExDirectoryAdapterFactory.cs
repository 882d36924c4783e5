using Ralranor.Log;
using Ralranor.Infrastructure;

namespace Ralranor.Io
{
  /// <summary>
  /// Kapselt die Erzeugung von Verzeichnisinstanzen des Typs
  /// <code>DirectoryEx</code>.
  /// </summary>
  public sealed class DirectoryExDirectoryAdapterFactory : IDirectoryFactory
  {
    #region member private

    /// <summary>
    /// May be null; the created adapters then fall back to their own no-op logger.
    /// </summary>
    private ILogger m_Logger;

    #endregion
    

    #region contstuctor public

    /// <summary>
    /// Gibt ein neues <code>DirectoryExDirectoryAdapterFactory</code>
    /// Objekt zurück.
    /// </summary>
    public DirectoryExDirectoryAdapterFactory(ILogger logger)
    {
      m_Logger = logger;
    }


    /// <summary>
    /// Gibt ein neues <code>DirectoryExDirectoryAdapterFactory</code>
    /// Objekt zurück.
    /// </summary>
    public DirectoryExDirectoryAdapterFactory() : this(null)
    {
    }
    
    #endregion
    


    #region public functions

    /// <summary>
    /// Gibt eine neue Verzeichnisinstanz zurück.
    /// </summary>
    /// <param name="directory">Qualifizierter Verzeichnisname.</param>
    public IDirectory Create(string directory)
    {
      // A null or empty name throws here, from the adapter constructor.
      return new DirectoryExDirectoryAdapter(m_Logger, directory);
    }
    #endregion
  }
}
