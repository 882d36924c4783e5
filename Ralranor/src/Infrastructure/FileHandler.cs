/*
 * Wraps a file produced under a working path: on disposal the file is moved to its destination if
 * Success was called, otherwise it is deleted only when deleteOnFail was set. Callers use it in a
 * using block and call Success as the last step of the work.
 */
using System;
using System.IO;

namespace Ralranor.Infrastructure
{
  public class FileHandler : IDisposable
  {
    private bool _disposed;
    private bool _success;

    private readonly string _sourcePath;
    private readonly string _destinationPath;
    private readonly bool _deleteOnFail;

    public FileHandler(string sourcePath, string destinationPath)
      : this(sourcePath, destinationPath, false)
    {
    }

    public FileHandler(string sourcePath, string destinationPath, bool deleteOnFail)
    {
      Ensure.ArgumentNotNullOrEmptyString(sourcePath, "sourcePath");
      Ensure.ArgumentNotNullOrEmptyString(destinationPath, "destinationPath");

      _sourcePath = sourcePath;
      _destinationPath = destinationPath;
      _deleteOnFail = deleteOnFail;

      _success = false;
    }

    public string SourcePath
    {
      get
      {
        return _sourcePath;
      }
    }

    public string DestinationPath
    {
      get
      {
        return _destinationPath;
      }
    }

    public bool DeleteOnFail
    {
      get
      {
        return _deleteOnFail;
      }
    }

    public void Success()
    {
      _success = true;
    }

    #region IDisposable Members

    /// <summary>
    /// The disposed flag is set only after the move or delete returns, so if File.Move throws, for
    /// instance because the destination exists, a later Dispose tries again.
    /// </summary>
    public void Dispose()
    {
      if (!_disposed)
      {
        if (_success)
        {
          if (File.Exists(SourcePath))
          {
            File.Move(SourcePath, DestinationPath);
          }
        }
        else if (DeleteOnFail)
        {
          if (File.Exists(SourcePath))
          {
            File.Delete(SourcePath);
          }
        }

        _disposed = true;
      }
    }

    #endregion
  }
}
