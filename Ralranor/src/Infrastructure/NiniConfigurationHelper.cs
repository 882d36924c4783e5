/*
 * Expands the Includes section of a loaded configuration into the sections of the files it lists.
 * Each value of that section names a file, which is looked up in every search path; all copies
 * found are loaded in path order, and a name found in none of the paths throws
 * FileNotFoundException. Sections other than Includes are skipped, and included files are not
 * searched for further Includes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Nini.Config;
using Ralranor.Io;

namespace Ralranor.Infrastructure
{
  internal class NiniConfigurationHelper
  {
    private const string IncludesSearchPattern = "Includes";

    public static IList<IConfig> GetConfigurations(IList<IConfig> configs, List<string> paths)
    {
      // An empty config list throws ArgumentException; the binder always passes at least its own
      // path.
      Ensure.ArgumentNotNullOrEmptyList(configs, "configs");
      Ensure.ArgumentNotNullOrEmptyList(paths, "paths");

      List<IConfig> configurations = new List<IConfig>();
      foreach (IConfig config in configs)
      {
        if(config.Name.Equals(IncludesSearchPattern, StringComparison.CurrentCultureIgnoreCase))
        {
          var files = config.GetValues();
          foreach(string file in files)
          {
            configurations.AddRange(GetConfigurations(GetFiles(file, paths, true)));
          }
        }
      }
      return configurations;
    }

    private static List<IConfig> GetConfigurations(List<string> files)
    {
      List<IConfig> configurations = new List<IConfig>();
      foreach(var file in files)
      {
        var xmlsource = new XmlConfigSource();
        xmlsource.Load(file);
        foreach(IConfig config in xmlsource.Configs)
        {
          configurations.Add(config);
        }
      }
      return configurations;
    }

    private static List<string> GetFiles(string file, List<string> paths, bool required)
    {
      var files = new List<string>();

      foreach (string path in paths)
      {
        if(FileEx.Exists(Path.Combine(path, file)))
        {
           files.Add(Path.Combine(path, file));
        }
      }

      if (required && (files.Count == 0))
      {
        throw new FileNotFoundException(string.Format("Die Datei {0} wurde nicht gefunden!", file));
      }
      return files;
    }
  }
}
