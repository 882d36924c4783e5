using System;
using System.Collections;


namespace Ralranor.Io
{
  /// <summary>
  /// Vergleicht IDirectory-Verzeichnisse über ihren qualifizierten Namen 
  /// mit Vernachlässigung der Groß-/Kleinschreibung
  /// </summary>
  public sealed class DirectoryNameCaseInsensitivComparer :
    IComparer
  {
    #region member private

    private bool m_CompareWithFullPath;

    #endregion


    #region constructor publica

    /// <summary>
    /// Nimmt Initialisierungen des IComparer-Objektes vor.
    /// </summary>
    /// <param name="compareWithFullPath">Flag, ob der qualifizierte Pfad verglichen werden soll.</param>
    public DirectoryNameCaseInsensitivComparer(bool compareWithFullPath)
    {
      m_CompareWithFullPath = compareWithFullPath;
    }

    #endregion


    #region IComparer Members

    /// <summary>
    /// Gibt -1 zurück wenn die übergebene Datei 'Größer ist', 0 wenn die Dateien gleich sind,
    /// andernfalls 1
    /// </summary>
    public int Compare(Object x, Object y)
    {
      // prüfe auf Referenz-Gleicheit (auch bei null == null)
      if (x == y)
      {
        // Reference equality also covers both arguments being null.
        return 0;
      }
      
      // Objekt 1 prüfen
      IDirectory s1 = x as IDirectory;
      if (s1 == null)
      {
        // A non-directory or null sorts before any directory. When both are non-directories, x
        // sorts first, so the order is not symmetric.
        return -1;
      }
      
      // Objekt 2 prüfen
      IDirectory s2 = y as IDirectory;
      if (s2 == null)
      {
        return 1;
      }
      
      // analysiere ob die Pfade oder die Namen des Verzeichnisses verglichen werden sollen
      if ( m_CompareWithFullPath )
      {
        // Upper-casing uses the current culture, so the order can change with the culture.
        return s1.Name.ToUpper().CompareTo(s2.Name.ToUpper());
      }
      else
      {
        return s1.NameWithoutPath.ToUpper().CompareTo(s2.NameWithoutPath.ToUpper());
      }
    }

    #endregion
  }
}
