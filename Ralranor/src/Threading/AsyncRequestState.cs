namespace Ralranor.Threading
{
	/// <summary>
	/// Diese Klasse stellt den Status für einen OperationState Aufruf bereit. 
	/// Der Status beschreibt ob der betreffende Vorgang noch läuft.
	/// </summary>
	public enum AsyncRequestState
	{
		/// <summary>
		/// Dieser Eintrag makiert den Vorgang als noch nicht durchgeführt.
		/// </summary>
		Pending,
		/// <summary>
		/// Dieser Eintrag makiert den Vorgang als abgeschlossen.
		/// </summary>
		Completed,
		/// <summary>
		/// Dieser Eintrag makiert den Vorgang als "geschlossen", das heißt der EndInvoke Aufruf für den Vorgang ist bereits durchgeführt worden.
		/// </summary>
		Closed
	}

}
