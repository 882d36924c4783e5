/*
 * Abstract base for the library's exceptions that stores a source and creation time and, when
 * logging is on and a global multicast log exists, reports itself at error level while being
 * constructed. The static Format walks an exception's inner chain into one text, and the static
 * mode and style settings shape that automatic log entry.
 */
using System;
using System.Text;
using Ralranor.Log;

namespace Ralranor.ExceptionBase
{
  public abstract class RalranorException : System.ApplicationException
  {
    public RalranorException(string message)
      : this(message, null, null)
    { }

    public RalranorException(string message, System.Exception innerException)
      : this(message, null, innerException)
    { }

    public RalranorException(string message, string source)
      : this(message, source, null)
    { }

    public RalranorException(string message, string source, System.Exception innerException)
      : base(message, innerException)
    {
      Source = source;
      // Local time of construction, exposed through Time.
      m_Time = DateTime.Now;
      // Logging errors are swallowed so creating the exception never fails because of the log.
      if(LogException && LogGlobal.Multicast != null)
        try
        { LogGlobal.Multicast.Add(LogLevel.Error, Format(this, LogMode, LogStyle), Source); }
        catch { }
    }

    #region members
    
    protected DateTime m_Time;
    
    #endregion

    #region properties

    public DateTime Time
    { get { return m_Time; } }

    #endregion

    #region methods

    protected virtual string Format()
    {
      return Source + "(): " + Message;
    }

    #endregion

    #region static properties

    public static bool LogException
    {
      get { return m_LogException; }
      set { m_LogException = value; }
    }
    public static ExceptionFormatMode LogMode
    {
      get { return m_LogMode; }
      set { m_LogMode = value; }
    }
    public static ExceptionFormatStyle LogStyle
    {
      get { return m_LogStyle; }
      set { m_LogStyle = value; }
    }

    #endregion

    #region static methods

    public static string Format(System.Exception ex, ExceptionFormatMode mode, ExceptionFormatStyle style)
    {
      StringBuilder builder = new StringBuilder();
      try
      {
        for (int i = 0; ex != null; ex = ex.InnerException, i++)
        {
          string message;
          if (ex is RalranorException)
          {
            // In RecurseUntilFirstNative mode a second library exception in the chain ends the
            // walk, so a ConfigException wrapping an IOException yields both messages, but one
            // wrapping another ConfigException yields only the outer one.
            if (i > 0 && mode == ExceptionFormatMode.RecurseUntilFirstNative)
              break;
            message = ((RalranorException)ex).Format();
          }
          else if (ex.Message != ex.GetType().ToString())
            message = ex.Message;
          else
            message = ex.GetType().ToString();
          // SingleLine joins messages with " --> ", MultipleLines with a line break and two-space
          // indent; any other style appends nothing.
          switch (style)
          {
            case ExceptionFormatStyle.SingleLine:
              if (builder.Length > 0)
                builder.Append(" --> ");
              builder.Append(message);
              break;
            case ExceptionFormatStyle.MultipleLines:
              if (builder.Length > 0)
                builder.Append("\n  ");
              builder.Append(message);
              break;
          }
        }
      }
      catch { }
      // A failure while formatting still returns whatever text was built so far.
      return builder.ToString();
    }

    #endregion

    #region static members

    /// <summary>
    /// These static settings apply to every library exception created afterwards.
    /// </summary>
    private static bool m_LogException = true;
    private static ExceptionFormatMode m_LogMode =
      ExceptionFormatMode.RecurseUntilFirstNative;
    private static ExceptionFormatStyle m_LogStyle =
      ExceptionFormatStyle.SingleLine;

    #endregion

  }
}
