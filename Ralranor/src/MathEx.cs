using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;


namespace Ralranor
{
  public class MathEx
  {
    private static readonly object m_NumericRegexLock = new object();
    private const string NumericRegexExpression = @"^-?\d+$";
    private static Regex m_NumericRegex;
    
    /// <summary>
    /// abrunden auf Zehnertransition
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public static int Abrunden10(int number)
    {
      // Integer division cuts toward zero. Example: 47 gives 40, and -47 gives -40.
      int iz = number / 10;
      return iz * 10;
    }

    public static decimal RoundKaufmann(decimal numberToRound, int digit)
    {
      // digit acts as a scale here, not as a count of places. Example: 2.345 with digit 10 adds
      // 0.005, truncates 2.350*100 to 235 and returns 2.35.
      if (numberToRound > 0 && digit > 0)
      {
        numberToRound += ((decimal) 5 / ((decimal) digit * 100));
        int integral = (int) (numberToRound * digit * 10);
        return (integral / ((decimal) (digit * 10)));
      }
      if (numberToRound < 0 && digit > 0)
      {
        return -RoundKaufmann(-numberToRound, digit);
      }
      // Zero and a digit of 0 or less go to Math.Round, which rounds to even by
      // default.
      return Math.Round(numberToRound, digit);
    }

    /// <summary>
    /// Wandelt eine Zeichenkette in einen Geldbetrag (Dezimalzahl mit 2 Nachkommastellen). 
    /// Kann nicht verwendet werden die Konvertierung mit <see cref="decimal.Parse(string)"/>, da 
    /// Gruppentrennzeichen bzw. die Nachkommatrennzeichen (Pfennige) natürlich von anderen Sprachen
    /// anders behandelt werden, als im aktuellen.
    /// </summary>
    /// <param name="text">Der Wert, der in ein Dezimalwert umgewandelt werden soll.</param>
    /// <param name="value">Das Ergebnis der Umwandlung.</param>
    /// <returns>Liefert <see langword="false"/> für eine unzulässige 
    /// Konvertierung und im anderen Fall <see langword="true"/>.
    /// </returns>
    public static bool ToMoney(string text, out decimal value, out int decimalSeparatorIndex, CultureInfo culture)
    {
      // Eingabeparameter korrekt
      if (text == null) throw new ArgumentNullException("text", @"Ungültige Eingabe");

      // Welcher Dezimalseparator ist vorhanden - deutsches Komma, englischer Punkt?
      bool hasCommaDecSeparator = text.IndexOf(',') >= 0;
      // Both ',' and '.' are taken as decimal separators. The input may not contain both, so group
      // separators are never accepted.
      bool hasPointDecSeparator  = text.IndexOf('.') >= 0;

      // Beide Dezimalseparatoren in der Eingabe, dann Fehler
      if (hasCommaDecSeparator && hasPointDecSeparator)
      {
        value = 0;
        decimalSeparatorIndex = -1;
        return false;
      }
      else if (hasCommaDecSeparator)
      {
        text = text.Replace(",", culture.NumberFormat.NumberDecimalSeparator);
      }
      else if (hasPointDecSeparator)
      {
        text = text.Replace(".", culture.NumberFormat.NumberDecimalSeparator);
      }

      // Versuch eines Konvertierung der Eingabe in einen "decimal" (Geldbetrag)
      try
      {
        // Only a leading sign and a decimal point are allowed. Whitespace and group separators
        // make the parse fail.
        value = decimal.Parse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, culture);
      }
      catch (FormatException)
      {
        value = 0.0M;
        decimalSeparatorIndex = -1;
        return false;
      }

      // The index refers to the normalised text and is -1 when there is no separator.
      decimalSeparatorIndex = text.IndexOf(culture.NumberFormat.NumberDecimalSeparator);

      // Wurden mehr als bis zur Pfennigstelle Werte eingegeben, dann ist die Eingabe unzulässig
      if (decimalSeparatorIndex >= 0 && decimalSeparatorIndex + 1 + 2 < text.Length)
      {
        return false;
      }

      return true;
    }


    /// <summary>
    /// Wandelt eine Zeichenkette in einen Geldbetrag (Dezimalzahl mit 2 Nachkommastellen), wenn dies möglich ist.
    /// </summary>
    /// <param name="text">Der Wert, der in ein Dezimalwert umgewandelt werden soll.</param>
    /// <param name="value">Das Ergebnis der Umwandlung.</param>
    /// <returns>Liefert <see langword="false"/> für eine unzulässige 
    /// Konvertierung und im anderen Fall <see langword="true"/>.
    /// </returns>
    public static bool ToMoney(string text, out decimal value, out int decimalSeparatorIndex)
    {
      return ToMoney(text, out value, out decimalSeparatorIndex, CultureInfo.CurrentCulture);
    }


    /// <summary>
    /// Wandelt eine Zeichenkette in einen Geldbetrag (Dezimalzahl mit 2 Nachkommastellen), wenn dies möglich ist.
    /// </summary>
    /// <param name="text">Der Wert, der in ein Dezimalwert umgewandelt werden soll.</param>
    /// <param name="value">Das Ergebnis der Umwandlung.</param>
    /// <returns>Liefert <see langword="false"/> für eine unzulässige 
    /// Konvertierung und im anderen Fall <see langword="true"/>.
    /// </returns>
    public static bool ToMoney(string text, out decimal value)
    {
      int decimalSeparatorIndex;
      return ToMoney(text, out value, out decimalSeparatorIndex, CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Determines whether an input string is a valid number. Only integers are recognized
    /// no special characters or commas are allowed. The value -1 will be handled by this method
    /// as a valid input.
    /// </summary>
    /// <param name="inputValue">The input string</param>
    /// <returns>true if the input was a number, otherwise false</returns>
    public static bool IsNumericValue(string inputValue)
    {    
      return IsNumericValue(inputValue, true);
    }

    /// <summary>
    /// Determines whether an input string is a valid number. Only integers are recognized
    /// no special characters or commas are allowed. Negative values (-1) will be handled by this method, 
    /// if parameter <paramref name="allowNegative"/> is <see langword="true"/>.
    /// </summary>
    /// <param name="inputValue">The input string.</param>
    /// <param name="allowNegative">
    /// If this param is <see langword="true"/>, the method will return true for negative values, otherwise the 
    /// method returns false for negative numbers.
    /// </param>
    /// <returns>
    /// be <see langword="true"/>, if the input is a number, otherwise <see langword="false"/>.
    /// </returns>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "allowNegative", Justification = "Nein, man könnte, aber dann müsste ein if-Block entfernt werden.")]
    public static bool IsNumericValue(string inputValue, bool allowNegative)
    {
      if (inputValue == null || inputValue.Length == 0)
      {
        return false;
      }

      // The regex is built once, lazily, and every match runs under the lock.
      lock (m_NumericRegexLock)
      {
        if (m_NumericRegex == null)
        {
          m_NumericRegex = new Regex(NumericRegexExpression, RegexOptions.Compiled);
        }

        // The pattern allows an optional minus sign and then digits only, so no whitespace, sign
        // alone or decimal point.
        if (!m_NumericRegex.Match(inputValue).Success)
        {
          return false;
        }

        if (!allowNegative && inputValue.StartsWith("-"))
        {
          return false;
        }

        return true;
      }
    }
  }
}
