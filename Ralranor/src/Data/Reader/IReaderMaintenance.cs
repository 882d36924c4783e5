namespace Ralranor.Data.Reader
{
  /// <summary>Schnittstelle, die es ermöglicht Reader Wartungsfreundlich auf- und abzubauen.</summary>
  /// <remarks>
  /// Die generischen Reader können üblicherweise von mehreren Containern (z.B.: Desktop) aufgebaut 
  /// werden. Hinter den Kulissen sind aufwändige Bootstrap-Operationen notwendig(z.B.: um DB-Tabellen, 
  /// Konfigurationsdateien vorzubereiten). 
  /// Um die Reader einfach und wartungsfreundlich aufzubauen wird dieses Interface benötigt.
  /// </remarks>
  public interface IReaderMaintenance
  {
    /// <summary>Überprüft ob der Reader vollständig aufgebaut/konfiguriert ist.</summary>
    bool Check();
  }
}
