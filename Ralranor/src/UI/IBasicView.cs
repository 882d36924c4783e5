using System;
using System.Drawing;


namespace Ralranor.UI
{

	/// <summary>
	/// Diese Schnittstelle definiert den Aufbau der Basisview
	/// </summary>
	public interface IBasicView : IDisposable
	{
		/// <summary>
		/// Zeigt die View
		/// </summary>
		void Open();

		/// <summary>
		/// Schließt die View
		/// </summary>
		void Close();

		/// <summary>
		/// Statusanzeigen - open, close
		/// </summary>
		bool IsOpen { get; }

		#region Methods

		/// <summary>
		/// Title and background can be set whether the view is open or not. The interface does not
		/// state whether the image is copied or kept, so the caller should keep it alive until
		/// disposal.
		/// </summary>
		void SetTitleText(string text);
		void SetBackgroundImage(Image image);

		#endregion Methods
	}
}
