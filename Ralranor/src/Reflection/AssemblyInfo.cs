using System;
using System.Reflection;

using OpenNETCF.Diagnostics;

namespace Ralranor.Reflection
{
  public class AssemblyInfo
  {
    #region Constructors

    private AssemblyInfo(string path, Assembly assembly)
    {
      if (path.StartsWith("file:///"))
      {
        path = path.Remove(0, "file:///".Length);
      }
      Fill(path, assembly);
    }
    #endregion

    #region Properties

    public int Revision
    {
      get { return m_Revision; }
    }

    public bool IsDebug
    {
      get { return m_Debug; }
    }

    public bool IsNative
    {
      get { return m_Native; }
    }

    public FileVersionInfo FileNativeVersionInfo
    {
      get { return m_FileVersionInfo; }
    }

    #endregion

    #region Methods

    public static AssemblyInfo GetAssemblyInfo(string path)
    {
      Assembly assembly = null;
      try
      {
        assembly = Assembly.LoadFrom(path);
      }
      catch
      {
      }
      return new AssemblyInfo(path, assembly);
    }

    public static AssemblyInfo GetAssemblyInfo(Assembly assembly)
    {
      return new AssemblyInfo(assembly.GetName().CodeBase, assembly);
    }

    #endregion

    #region Methods : overrides from System.Object

    public override string ToString()
    {
      return String.Format("{0}{1}", Revision >= 0 ? Revision.ToString() : "?", IsDebug ? "D" : "R");
    }
    #endregion

    #region Helpers

    private void Fill(string path, Assembly assembly)
    {
      // Falls das Assembly verwaltet ist
      if (assembly != null)
      {
        // Diese Darstellung verwendet das AssemblyVersionInfo-Type
        Type type = null;
        try
        {
          type = assembly.GetType("Ralranor.AssemblyVersionInfo");
        }
        catch
        {
        }

        if (type != null)
        {
          try
          {
            // AssemblyVersionInfo liegt vor - versuchen die Version des Assemblys und die Version der Version des Systems auszulesen
            object result = type.GetField("IsDebug",
                                              BindingFlags.GetField
                                              | BindingFlags.Static | BindingFlags.Public).GetValue(null);
            if (result is bool)
            {
              this.m_Debug = (bool)result;
            }
            result = type.GetField("Revision",
                                     BindingFlags.GetField
                                     | BindingFlags.Static | BindingFlags.Public).GetValue(null);
            if ((result is string) && MathEx.IsNumericValue((string)result))
            {
              this.m_Revision = int.Parse((string)result);

            }
          }
          catch
          {
          }
        }
      }
      else
      {
        this.m_Native = true;
      }

      // Es ist immer möglich die Informationen aus versionsinfo auszulesen
      try
      {
        this.m_FileVersionInfo = FileVersionInfo.GetVersionInfo(path);
      }
      catch
      {
      }
    }
    #endregion

    #region InnerData

    private bool m_Debug;
    private bool m_Native;
    private int m_Revision = -1;
    private FileVersionInfo m_FileVersionInfo;
    #endregion
  }
}
