namespace Ralranor.Data.Reader
{
  /// <summary>Schnittstelle für einen generischen Sequenzmanager.</summary>
  /// <remarks>Wird vorzugsweise zum Aufbau von Nummernkreisen verwendet.</remarks>
  public interface ISequentialNumberManager
  {
    /// <summary>Setzt/Gibt den Startwert des Nummernkreises zurück.</summary>
    long MinimumSequence { get; set; }

    /// <summary>Setzt/Gibt den Endwert des Nummernkreises zurück.</summary>
    long MaximumSequence { get; set; }

    /// <summary>Gibt die Größe des Nummernkreises zurück (Anzahl Stellen).</summary>
    int CounterSize { get; }

    /// <summary>Holt den letzten Wert der im Nummernkreis gespeichert ist und gibt ihn zurück.</summary>
    /// <returns>Wert als String.</returns>
    string Get();

    /// <summary>Erhöht den Wert des Nummernkreises.</summary>
    void Increase();

    /// <summary>Gibt einen TRUE-Wert zurück wenn der Nummernkreis wertsetzend erhöht.</summary>
    bool AutoIncrement { get; }
  }
}
