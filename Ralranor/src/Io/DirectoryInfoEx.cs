using System;
using System.IO;

namespace Ralranor.Io
{
  /// <summary>
  /// Kapselt Informationen über ein Unterverzeichnis.
  /// </summary>
  [Serializable]
  public sealed class DirectoryInfoEx : FileSystemInfoEx
  {
    #region constructor public

    /// <summary>
    /// Erzeugt eine neue DirectoryInfo-Instanz.
    /// </summary>
    /// <param name="path">Pfad des zugehörigen Verzeichnisses.</param>
    public DirectoryInfoEx(String path)
    {
      CheckPath(path);
      this.OriginalPath = path;
      // FullPath is absolute, resolved against the current directory at construction. ToString
      // still returns the path as given.
      this.FullPath     = Path.GetFullPath(path);
    }

    #endregion


    #region properties public

    /// <summary>
    /// Prüft ob das Verzeichnis existiert.
    /// </summary>
    public override bool Exists
    {
      get
      {
        Refresh(false);
        
        if (!AttributeDataValid)
        {
          return false;
        }
        
        return ((AttributeData.Attributes & FileAttributes.Directory)
          == FileAttributes.Directory);
      }
    }
    
    /// <summary>
    /// Ermittelt den Namen des Verzeichnisses ohne Pfad.
    /// </summary>
    public override String Name
    {
      get
      {
        String ret = Path.GetFileName(FullPath);
        
        // A root path such as "C:\" has no file-name part, so the full path is returned as its
        // name.
        if (ret == null || ret.Length <= 0)
        {
          return this.FullPath;
        }
        
        return ret;
      }
    }

    /// <summary>
    /// Gibt das Root-Verzeichnis für das Verzeichnis zurück.
    /// </summary>
    public DirectoryInfoEx Root
    {
      get
      {
        String root = Path.GetPathRoot(FullPath);
        
        if (root == null)
        {
          return null;
        }
        
        return new DirectoryInfoEx(root);
      }
    }
    
    /// <summary>
    /// Gibt das Elternverzeichnis des aktuellen Verzeichnisses zurück.
    /// </summary>
    public DirectoryInfoEx Parent
    {
      get
      {
        String parent = Path.GetDirectoryName(FullPath);
        
        // Null only for a root; the Parent of "C:\" is therefore null.
        if (parent == null)
        {
          return null;
        }
        
        return new DirectoryInfoEx(parent);
      }
    }

    #endregion


    #region functions public

    /// <summary>
    /// Erzeugt das Verzeichnis.
    /// </summary>
    public void Create()
    {
      DirectoryEx.CreateDirectory(this.FullName);
    }
    
    /// <summary>
    /// Erzeugt ein Unterverzeichnis auf der Basis des aktuellen Verzeichnisses.
    /// Das angegebene Verzeichnis muß ein Unterverzeichnis des aktuellen
    /// Verzeichnisses sein.
    /// </summary>
    /// <param name="name">Name des neuen Verzeichnisses</param>
    public DirectoryInfoEx CreateSubdirectory(String name)
    {
      String path = Path.Combine(this.FullName, name);
      
      DirectoryEx.CreateDirectory(path);
      
      return new DirectoryInfoEx(path);
    }

    /// <summary>
    /// Löscht das Verzeichnis. Das Verzeichnis muß leer sein.
    /// </summary>
    public override void Delete()
    {
      Delete(false);
    }

    /// <summary>
    /// Löscht das Verzeichnis. Das Verzeichnis kann auch Inhalte
    /// aufweisen.
    /// </summary>
    /// <param name="recurse">
    /// Flag für rekursives Löschen.
    /// </param>
    public void Delete(bool recurse)
    {
      DirectoryEx.Delete(this.FullName, recurse);
    }
    
    /// <summary>
    /// Verschiebt ein Verzeichnis an einen angegebenen neuen Ort.
    /// </summary>
    /// <param name="destinationPath">Ziel des Verzeichnisverschiebens.</param>
    public void MoveTo(String destinationPath)
    {
      DirectoryEx.Move(
        this.FullName,
        Path.GetFullPath(destinationPath));
    }

    /// <summary>
    /// Gibt ein Array von FileInfoEx Objekten mit allen Dateien
    /// im Verzeichnis zurück.
    /// </summary>
    public FileInfoEx[] GetFiles()
    {
      // "*" is the mask here, while the adapter searches with "*.*". Which names each one matches
      // depends on DirectoryEx.
      return GetFiles("*");
    }

    /// <summary>
    /// Gibt ein Array von FileInfoEx Objekten mit allen Dateien
    /// im Verzeichnis zurück, die der angegebenen Suchmaske entsprechen.
    /// </summary>
    /// <param name="pattern">Die Suchmaske für das Auffinden der Dateien.</param>
    public FileInfoEx[] GetFiles(String pattern)
    {
      String[]     found = DirectoryEx.GetFiles(this.FullName, pattern);
      System.Collections.ArrayList finds = new System.Collections.ArrayList(); 

      foreach (String name in found){
        finds.Add(new FileInfoEx(name));
      }

      return (FileInfoEx[])finds.ToArray(typeof(FileInfoEx));
    }

    /// <summary>
    /// Gibt ein Array von DirectoryInfoEx Objekten mit allen Unterverzeichnissen
    /// zurück.
    /// </summary>
    public DirectoryInfoEx[] GetDirectories()
    {
      return GetDirectories("*");
    }

    /// <summary>
    /// Gibt ein Array von DirectoryInfoEx Objekten mit allen Unterverzeichnissen
    /// zurück, die der angegebenen Suchmaske entsprechen.
    /// </summary>
    /// <param name="pattern">Die Suchmaske für das Auffinden der Unterverzeichnisse.</param>
    public DirectoryInfoEx[] GetDirectories(String pattern)
    {
      String[]     found = DirectoryEx.GetDirectories(this.FullName, pattern);
      System.Collections.ArrayList finds = new System.Collections.ArrayList(); 

      foreach (String name in found)
      {
        finds.Add(new DirectoryInfoEx(name));
      }

      return (DirectoryInfoEx[])finds.ToArray(typeof(DirectoryInfoEx));
    }
    
    /// <summary>
    /// Gibt ein Array von FileSystemInformationen mit allen im Verzeichnis enthaltenen Dateien
    /// und Unterverzeichnissen zurück.
    /// </summary>
    public FileSystemInfoEx[] GetFileSystemInfos()
    {
      return GetFileSystemInfos("*");
    }
    
    /// <summary>
    /// Gibt ein Array von FileSystemInformationen mit allen im Verzeichnis enthaltenen Dateien
    /// und Unterverzeichnissen zurück, die der angegebenen Suchmaske entsprechen.
    /// </summary>
    /// <param name="pattern">Die Suchmaske für das Auffinden der Dateien und Unterverzeichnisse.</param>
    public FileSystemInfoEx[] GetFileSystemInfos(String pattern)
    {
      System.Collections.ArrayList finds = new System.Collections.ArrayList();

      // Directories are listed before files. The same mask filters both.
      finds.AddRange(GetDirectories(pattern));
      finds.AddRange(GetFiles(pattern));

      return (FileSystemInfoEx[])finds.ToArray(typeof(FileSystemInfoEx));
    }

    /// <summary>
    /// Gibt den im Konstruktor angegebenen Namen zurück.
    /// </summary>
    public override String ToString()
    {
      // Returns the path exactly as it was passed to the constructor, even when it is relative.
      return this.OriginalPath;
    }

    #endregion
  }
}
