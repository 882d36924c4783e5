/*
 * Fixed relative paths under the MessageService directory, plus a header version string, all
 * shared as compile-time constants.
 */
namespace Ralranor.Messaging.Declarations
{
  public class Constant
  {
    public const string directoryName = "MessageService";
    public const string filename = @"MessageService\idfile.dat";
    public const string messagefilename = @"MessageService\messages\m";
    public const string messagedirectory = @"MessageService\messages";
    public const string settingsPath = @"MessageService\settings.ini";
    public const string HeaderVersion = "version 1.1";
  }
}
