namespace Ralranor.Io
{
	/// <summary>
	/// Empfängt den Fortschritt einer Dateioperation.
	/// </summary>
	public interface IFileOperationProgressVisitor
	{
		/// <summary>
		/// Bisher bearbeitetes Volumen von insgesamt totalVolume.
		/// </summary>
		void Progress(long volume, long totalVolume);
	}
}
