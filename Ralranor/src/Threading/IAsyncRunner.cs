using System;
using System.ComponentModel;

namespace Ralranor.Threading
{
	/// <summary>
	/// Die Oberfläche dieses Interfaces beschreibt einen Hintergrunddienst der die klassischen .NET Techniken des
	/// asynchronen Aufrufs von Methoden verkapselt und somit statt IAsyncResults komplette Request-Objekte
	/// im Zugriff erlaubt.
	/// </summary>
	/// <typeparam name="TArgs">Diese Klasse muss die AsyncArgs Schnittstelle implementieren.</typeparam>
	public interface IAsyncRunner<TArgs>
	{

		#region Methods

		/// <summary>
		/// Führt den asynchronen Hintergrundvorgang schon im Aufruf aus und wartet auf das Ergebnis. 
		/// Die Antwort kann dabei von einer der anderen Laufvarianten sein.
		/// </summary>
		/// <typeparam name="T">Diese Klasse muss die AsyncResults Schnittstelle implementieren.</typeparam>
		/// <param name="args">Diese Klasse muss die AsyncArgs Schnittstelle implementieren.</param>
		T Run<T>(TArgs args);

		/// <summary>
		/// Startet den asynchronen Hintergrundvorgang und kehrt sofort zurück. 
		/// Das Ergebnis kann mit EndRun aufgenommen werden.
		/// </summary>
		/// <typeparam name="T">Diese Klasse muss die AsyncResults Schnittstelle implementieren.</typeparam>
		/// <param name="args">Diese Klasse muss die AsyncArgs Schnittstelle implementieren.</param>
		/// <param name="callback">Der Callback wird nach Abschluss des Hintergund-Threads aufgerufen.</param>
		/// <param name="stateObject">Das Argument ist nicht erforderlich.</param>
		IAsyncResult BeginRun<T>(TArgs args, AsyncCallback callback, object stateObject);

		/// <summary>
		/// Diese Aufruf ist nach Beendigung der asynchronen Hintergrundabarbeitung er erforderlich
		/// um den Aufruf zu schließen und das Ergebnis abzurufen.
		/// - oder - diese Methode wird im Callback aufgerufen, wenn Beginn-End auf getrennten Threads stattfinden
		/// und blockiert bis der Hintergrundvorgang beendet ist.
		/// </summary>
		/// <typeparam name="T">Diese Klasse muss die AsyncResults Schnittstelle implementieren.</typeparam>
		/// <param name="result">Diese Request-Klasse ist vom Dienst nach dem BeginRun Aufruf erzeugt worden.</param>
		T EndRun<T>(IAsyncResult result);

		#endregion Methods

		#region Events

		/// <summary>
		/// Progress of the background job is reported through this event. Because the work runs off
		/// the calling thread, handlers may be called on a thread other than the one that called
		/// BeginRun, and UI code has to marshal them itself. Keep the order of calls: EndRun closes
		/// the request and blocks until the job has ended. Each IAsyncResult from BeginRun should
		/// be passed to EndRun exactly once, so that the result is collected and the request
		/// reaches the Closed state.
		/// </summary>
		event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		#endregion Events
	}

}
