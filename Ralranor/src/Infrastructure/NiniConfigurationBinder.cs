/*
 * Builds named object bindings from Nini XML configuration and hands them out as activators. Each
 * bound section becomes a DynamicActivator whose type, constructor arguments and property values
 * come from its keys, optionally wrapped for singleton reuse. Argument strings are parsed by a
 * character state machine into references, quoted fixed values and nested arrays. Loading and
 * lookup share one lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Nini.Config;
using Ralranor.Io;

namespace Ralranor.Infrastructure
{
  public class NiniConfigurationBinder : IBinder
  {
    /// <summary>
    /// Section keys for the type, mode, constructor argument line and property prefix, and the two
    /// accepted mode values.
    /// </summary>
    private const string TypeSearchPattern = "Type";
    private const string ModeSearchPattern = "Mode";
    private const string SingletonSearchPattern = "singleton";
    private const string TransientSearchPattern = "transient";
    private const string ArgumentSearchPattern = "Arguments";
    private const string PropertySearchPattern = "Property";
    /// <summary>
    /// A key Property:Name sets the property Name.
    /// </summary>
    private const char PropertySearchPatternSeperator = ':';

    private readonly IObjectFactory ObjectFactory;
    /// <summary>
    /// Section name to activator, filled by LoadFromXml and read by GetActivator.
    /// </summary>
    private readonly Dictionary<string, IActivator> Bindings;
    private readonly object InstanceLock = new object();

    public NiniConfigurationBinder(IObjectFactory objectFactory)
    {
      Ensure.ArgumentNotNull(objectFactory, "objectFactory");

      ObjectFactory = objectFactory;
      Bindings = new Dictionary<string, IActivator>();
    }

    /// <summary>
    /// Only sections of the files listed under Includes become bindings; the main file's other
    /// sections are not bound. Includes are searched in the extra paths first and in path last.
    /// </summary>
    public void LoadFromXml(string path, string file, params string[] paths)
    {
      Ensure.ArgumentNotNull(path, "path");
      Ensure.ArgumentNotNull(file, "file");
      Ensure.FileExists(Path.Combine(path, file));

      XmlConfigSource configSource;
      IList<IConfig> configurations;

      lock (InstanceLock)
      {
        configSource = new XmlConfigSource();
        configSource.Load(Path.Combine(path, file));

        // Every copy of an include found in several paths is loaded, and AddBinding replaces by
        // name, so sections of the copy in the last matching path win.
        configurations = NiniConfigurationHelper.GetConfigurations(ToList<IConfig>(configSource.Configs), 
                                                                   new List<string>(paths) { path});

        foreach (IConfig config in configurations)
        {
          AddBinding(config);
        }
      }
    }

    /// <summary>
    /// Casts each element, so an element of another type throws InvalidCastException.
    /// </summary>
    private IList<T> ToList<T>(ICollection collection)
    {
      List<T> l = new List<T>();
      foreach(var x in collection)
      {
        l.Add((T)x);
      }
      return l;
    }

    /// <summary>
    /// A section without a Type key throws before any binding changes.
    /// </summary>
    private void AddBinding(IConfig config)
    {
      if (config.GetString(TypeSearchPattern, null) == null)
      {
        throw new InvalidBindingException(string.Format("Schlüssel <{0}> definiert keinen Typ", config.Name));
      }

      var activator = new DynamicActivator
      {
        ObjectFactory = ObjectFactory,
        TypeName = config.GetString(TypeSearchPattern),
        ConstructorArguments = GetArguments(config.GetString(ArgumentSearchPattern, null)),
        Properties = GetPropertiesWithValues(config, PropertySearchPattern,
                                             PropertySearchPatternSeperator)
      };

      string mode = config.GetString(ModeSearchPattern, null);
      // An unsupported mode throws only after this removal, so the earlier binding under this name
      // is lost too.
      if (Bindings.ContainsKey(config.Name))
      {
        Bindings.Remove(config.Name);
      }

      // A missing Mode, or transient in any letter case, binds the activator directly; singleton
      // wraps it in a SingletonActivator that keeps its first instance.
      if(mode == null || mode.ToLower().Equals(TransientSearchPattern))
      {
        Bindings.Add(config.Name, activator);
      } 
      else if (mode.ToLower().Equals(SingletonSearchPattern))
      {
        Bindings.Add(config.Name, new SingletonActivator(activator));
      } 
      else
      {
        throw new InvalidBindingException(string.Format("Modus <{0}> nicht unterstützt", mode));
      }
    }

    /// <summary>
    /// Every key containing Property must, with spaces removed, start with Property: or the section
    /// fails. Example: key Property : Timeout with value '30' becomes property Timeout with fixed
    /// value 30.
    /// </summary>
    private List<DynamicActivationProperty> GetPropertiesWithValues(IConfig config, string pattern, char seperator)
    {
      var properties = new List<DynamicActivationProperty>();
      string searchpattern = pattern + seperator;
      var keys = new List<string>(config.GetKeys());
      keys = keys.FindAll(key => !string.IsNullOrEmpty(key) && !key.IndexOf(pattern).Equals(-1));

      keys.ForEach(key => 
      {
        if (key.Replace(" ", "").StartsWith(searchpattern))
        {
          // The value must parse to exactly one argument; a bracketed array counts as one, a,b
          // does not.
          var args = GetArguments(config.GetString(key, null));
          if (args.Count != 1)
          {
            throw new InvalidBindingException(string.Format("Eigenschaft {0} muss genau ein Argument haben (aktuell: {1}).", key, args.Count));
          }
          properties.Add(DynamicActivationProperty.Create(key.Replace(" ", "").Replace(searchpattern, "").Trim(), args[0]));
        }
        else
        {
          throw new InvalidBindingException(string.Format("Ungültiger Property-Schlüssel {0}", key));
        }
      });
      return properties;
    }

    /// <summary>
    /// Parses a comma-separated line: a bare word becomes a reference, quoted text a fixed value, a
    /// bracketed list an array parsed recursively. Null or blank input yields an empty list.
    /// Example: a, "x y", [b, 'c'] gives reference a, fixed x y, and an array of reference b and
    /// fixed c.
    /// </summary>
    private static List<DynamicActivationArgument> GetArguments(string argumentLine)
    {
      var arguments = new List<DynamicActivationArgument>();
      if(argumentLine != null)
      {
        argumentLine = argumentLine.Trim();
      }
      if (!string.IsNullOrEmpty(argumentLine))
      {
        // anchor marks the token start, arraydepth counts open brackets of the outer array, and
        // incharescapesequence flips on each quote inside an array so bracketed text in quotes is
        // not counted.
        int anchor = 0;
        int arraydepth = 0;
        bool incharescapesequence = false;
        ArgumentParsingState state = ArgumentParsingState.BeforeArgument;

        for (int i = 0; i < argumentLine.Length; i++)
        {
          char c = argumentLine[i];
          switch (c)
          {
            // Outside arrays a space ends a bare key and is otherwise ignored or kept as quoted
            // text; a second word, as in a b, then throws in the default branch.
            case ' ':
              if (state != ArgumentParsingState.ArgumentArray)
              {
                if (state == ArgumentParsingState.ArgumentKey)
                {
                  arguments.Add(DynamicActivationArgument.CreateReference(argumentLine.Substring(anchor, i - anchor)));
                  state = ArgumentParsingState.BehindArgument;
                }
              }
              break;

            // Only the outermost bracket enters array state; nested ones just raise the depth. A
            // bracket after a key or a finished argument throws.
            case '[':
              if (state == ArgumentParsingState.BeforeArgument)
              {
                arraydepth++;
                anchor = i + 1;
                state = ArgumentParsingState.ArgumentArray;
              }
              else if (state == ArgumentParsingState.ArgumentArray)
              {
                if (!incharescapesequence)
                {
                  arraydepth++;
                }
              }
              else if (state != ArgumentParsingState.ArgumentValueSingleQuotes && state != ArgumentParsingState.ArgumentValueDoubleQuotes)
              {
                throw new InvalidBindingException(string.Format("Klammern im {0}-Kontext unzulässig",
                                                                state));
              }
              break;

            case ']':
              if (state == ArgumentParsingState.ArgumentArray)
              {
                if (!incharescapesequence)
                {
                  // At depth zero the text between the brackets is parsed recursively, so [[a],b]
                  // yields an array holding an array of a and a reference b.
                  if (--arraydepth == 0)
                  {
                    arguments.Add(DynamicActivationArgument.CreateArray(GetArguments(argumentLine.Substring(anchor, i - anchor))));

                    state = ArgumentParsingState.BehindArgument;
                  }
                }
              }
              else if (state != ArgumentParsingState.ArgumentValueSingleQuotes && state != ArgumentParsingState.ArgumentValueDoubleQuotes)
              {
                 throw new InvalidBindingException(string.Format("Klammern im {0}-Kontext unzulässig",
                                                                state));
              }
              break;

            // A comma with nothing before it throws, rejecting ,a and a,,b; inside quotes it is
            // text and inside arrays it is left to the recursive parse.
            case ',':
              if (state != ArgumentParsingState.ArgumentArray)
              {
                if (state == ArgumentParsingState.BeforeArgument)
                {
                  throw new InvalidBindingException("Leeres Argument unzulässig");
                }
                else if (state == ArgumentParsingState.ArgumentKey)
                {
                  arguments.Add(DynamicActivationArgument.CreateReference(argumentLine.Substring(anchor, i - anchor)));
                  state = ArgumentParsingState.BeforeArgument;
                }
                else if (state == ArgumentParsingState.BehindArgument)
                {
                  state = ArgumentParsingState.BeforeArgument;
                }
              }
              break;

            // A quote opens a fixed value only before an argument and closes it only in the same
            // quote kind, where the other kind is text; inside arrays quotes only toggle the
            // escape flag.
            case '\"':
              if (state != ArgumentParsingState.ArgumentArray)
              {
                if (state == ArgumentParsingState.BeforeArgument)
                {
                  anchor = i + 1;
                  state = ArgumentParsingState.ArgumentValueDoubleQuotes;
                }
                else if (state == ArgumentParsingState.ArgumentValueDoubleQuotes)
                {
                  arguments.Add(DynamicActivationArgument.CreateFixedValue(argumentLine.Substring(anchor, i - anchor)));
                  state = ArgumentParsingState.BehindArgument;
                }
                else if (state != ArgumentParsingState.ArgumentValueSingleQuotes)
                {
                  throw new InvalidBindingException(string.Format("Doppeltes Anführungszeichen im {0}-Kontext unzulässig",
                                                                  state));
                }
                // state ist ArgumentValueSingleQuotes:
                // innerhalb einer einfachen Anführungszeichen-Wertdefinition werden doppelte Anführungszeichen
                // nicht als Änderung des States interpretiert, sondern einfach als Teil des Strings
              }
              else
              {
                incharescapesequence = !incharescapesequence;
              }
              break;

            case '\'':
              if (state != ArgumentParsingState.ArgumentArray)
              {
                if (state == ArgumentParsingState.BeforeArgument)
                {
                  anchor = i + 1;
                  state = ArgumentParsingState.ArgumentValueSingleQuotes;
                }
                else if (state == ArgumentParsingState.ArgumentValueSingleQuotes)
                {
                  arguments.Add(DynamicActivationArgument.CreateFixedValue(argumentLine.Substring(anchor, i - anchor)));
                  state = ArgumentParsingState.BehindArgument;
                }
                else if (state != ArgumentParsingState.ArgumentValueDoubleQuotes)
                {
                  throw new InvalidBindingException(string.Format("Einfaches Anführungszeichen im {0}-Kontext unzulässig",
                                                                  state));
                }
                // state ist ArgumentValueDoubleQuotes:
                // innerhalb einer doppelten Anführungszeichen-Wertdefinition werden einfache Anführungszeichen
                // nicht als Änderung des States interpretiert, sondern einfach als Teil des Strings
              }
              else
              {
                incharescapesequence = !incharescapesequence;
              }
              break;

            // Other characters start a bare key before an argument, stay text in keys and quotes,
            // and throw after a finished argument.
            default:
              if (state != ArgumentParsingState.ArgumentArray)
              {
                if (state != ArgumentParsingState.BeforeArgument
                    && state != ArgumentParsingState.ArgumentValueSingleQuotes
                    && state != ArgumentParsingState.ArgumentValueDoubleQuotes
                    && state != ArgumentParsingState.ArgumentKey)
                {
                  throw new InvalidBindingException(string.Format("Zeichen im {0}-Kontext unzulässig", state));
                }
                if (state == ArgumentParsingState.BeforeArgument)
                {
                  anchor = i;
                  state = ArgumentParsingState.ArgumentKey;
                }
              }
              break;
          } // switch (c)
        } // for (int i = 0; i < argumentLine.Length; i++)

        // A pending key is closed here; an unclosed quote or bracket or a trailing comma leaves
        // another state and throws.
        if (state == ArgumentParsingState.ArgumentKey)
        {
          // Ende des argumentLine-Strings erreicht
          arguments.Add(DynamicActivationArgument.CreateReference(argumentLine.Substring(anchor)));
        }
        else if (state != ArgumentParsingState.BehindArgument)
        {
          throw new InvalidBindingException(string.Format("Argumentende im {0}-Kontext unzulässig", state));
        }
      }
      return arguments;
    }


    /// <summary>
    /// Returns null for an unknown key so StandardObjectFactory can try its next binder.
    /// </summary>
    public IActivator GetActivator(string key)
    {
      Ensure.ArgumentNotNull(key, "key");
      IActivator activator;
      lock (InstanceLock)
      {
        activator = Bindings.ContainsKey(key) ? Bindings[key] : null;
      }
      return activator;
    }

    private enum ArgumentParsingState
    {
      BeforeArgument,
      BehindArgument,
      ArgumentKey,
      ArgumentValueSingleQuotes,
      ArgumentValueDoubleQuotes,
      ArgumentArray
    }
  }
}
