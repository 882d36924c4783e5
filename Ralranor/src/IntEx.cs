/*
 * Parses an int and reports failure through the return value instead of an exception.
 */
using System.Diagnostics.CodeAnalysis;
using Ralranor.Infrastructure;


#pragma warning disable 1591

namespace Ralranor
{
  public class IntEx
  {
    /// <exception cref="T:System.ArgumentNullException">If <paramref name="text"/> is null.</exception>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "text", Justification = "ArgumentNullException wird vermutlich NIE auftreten und führt dann zu einer unnötigen Überprüfung...!")]
    public static bool TryParse(string text, out int value) 
    {
      // Null goes to the Ensure check instead of returning false. Any parse failure, including
      // overflow, gives false with value 0, while surrounding whitespace such as " 42 " still
      // parses.
      Ensure.ArgumentNotNull(text, "text");
        
      try
      {
        value = int.Parse(text);
        return true;
      }
      catch
      {
        value = 0;
        return false;
      }
    }    
  }    
}
