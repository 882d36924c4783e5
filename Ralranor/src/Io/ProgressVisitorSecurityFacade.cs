using System;


namespace Ralranor.Io
{
	/// <summary>
	/// Fassade, um IFileOperationProgressVisitor gegen Exceptions abzusichern.
	/// </summary>
	public sealed class ProgressVisitorSecurityFacade : IFileOperationProgressVisitor
	{

		#region Attribute

		/// <summary>
		/// <see cref="IFileOperationProgressVisitor"/>
		/// </summary>
		private IFileOperationProgressVisitor m_ProgressVisitor;

		#endregion Attribute

		#region Public Interface

		/// <summary>
		/// Create die Instanz des ProgressVisitorSecurityFacade
		/// </summary>
		public ProgressVisitorSecurityFacade(IFileOperationProgressVisitor progressVisitor)
		{
			// A null visitor is allowed; Progress then does nothing.
			m_ProgressVisitor = progressVisitor;
		}

		/// <summary>
		/// Erstellt eine neue Facade, falls noch keine gegeben ist.
		/// </summary>
		/// <param name="progressVisitor">Der IFileOperationProgressVisitor die zu Initialisierung dient.</param>
		/// <returns>Die neue Facade, falls der Parameter nicht leer und keine bereits eine .</returns>
		public static ProgressVisitorSecurityFacade CreateIfRequiered(IFileOperationProgressVisitor progressVisitor)
		{
			// Null stays null, so callers must still check. An existing facade is returned as is,
			// so it is never wrapped twice.
			if (progressVisitor == null)
			{
				return null;
			}
			else if (progressVisitor is ProgressVisitorSecurityFacade)
			{
				return (ProgressVisitorSecurityFacade)progressVisitor;
			}
			else
			{
				return new ProgressVisitorSecurityFacade(progressVisitor);
			}
		}

		#region IFileOperationProgressVisitor Members

		/// <summary>
		/// <see cref="IFileOperationProgressVisitor"/>
		/// </summary>
		public void Progress(long volume, long totalVolume)
		{
			if (m_ProgressVisitor != null)
			{
				// Any exception from the wrapped visitor is swallowed so that progress reporting
				// cannot abort the file operation.
				try
				{
					m_ProgressVisitor.Progress(volume, totalVolume);
				}
				catch
				{
				}
			}
		}

		#endregion

		#endregion Public Interface

	}
}
