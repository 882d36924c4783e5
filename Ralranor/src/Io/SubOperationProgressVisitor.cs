using System;


namespace Ralranor.Io
{
	/// <summary>
	/// Implementierung des IFileOperationProgressVisitor, der als "Vermittler" zwischen
	/// verschachteltren Visitoren fungiert.
	/// <example>
	/// SubOperationProgressVisitor parentVisitor = new SubOperationProgressVisitor(visitor, 0, fileSize1 + fileSize2);
	/// 
	/// SubOperationProgressVisitor firstVisitor = parentVisitor.GetVisitorForNextSubOperation();
	/// FileDownload file1 = ..initialisieren..;
	/// file1.ProgressVisitor = firstVisitor;
	/// 
	/// SubOperationProgressVisitor nextVisitor = parentVisitor.GetVisitorForNextSubOperation();
	/// FileDownload file2 = ..initialisieren..;
	/// file2.ProgressVisitor = nextVisitor;
	/// </example>
	/// </summary>
	public sealed class SubOperationProgressVisitor : IFileOperationProgressVisitor
	{

		#region Attribute

		/// <summary>
		/// <see cref="IFileOperationProgressVisitor"/>
		/// </summary>
		private IFileOperationProgressVisitor m_ProgressVisitor;
		/// <summary>
		/// Last volume reported by the current sub operation.
		/// </summary>
		private long m_Volume;
		/// <summary>
		/// Always m_ParentStart + m_Volume; this is the value reported to the parent.
		/// </summary>
		private long m_ParentVolume;
		/// <summary>
		/// Parent progress at the start of the current sub operation.
		/// </summary>
		private long m_ParentStart;
		private long m_ParentTotalVolume;

		#endregion Attribute

		#region Public Interface

		///<summary>
		/// Create die Instanz des ProgressVisitorSecurityFacade
		///</summary>
		public SubOperationProgressVisitor(IFileOperationProgressVisitor progressVisitor,
			long parentVolume, long parentTotalVolume)
		{
			m_ProgressVisitor = progressVisitor;
			// Parent progress starts at the given volume and the current sub operation starts
			// there.
			m_ParentVolume = m_ParentStart = parentVolume;
			m_ParentTotalVolume = parentTotalVolume;
		}

		///<summary>
		/// Liefert die Größe der Datei, der die Sub-Datei gehört.
		///</summary>
		public long Volume
		{
			get
			{
				return m_Volume;
			}
		}

		///<summary>
		/// Liefert ein SubOperationProgressVisitor zurück, der für eine neue (nächste) Operation
		/// mit dem selben Elternobjekt benutzt werden kann.
		///</summary>
		public SubOperationProgressVisitor GetVisitorForNextSubOperation()
		{
			return GetVisitorForNextSubOperation(m_ProgressVisitor);
		}

		///<summary>
		/// Liefert ein SubOperationProgressVisitor zurück, der für eine neue (nächste) Operation
		/// mit dem selben Elternobjekt benutzt werden kann.
		///</summary>
		public SubOperationProgressVisitor GetVisitorForNextSubOperation(IFileOperationProgressVisitor progressVisitor)
		{
			// The new visitor starts where this one's parent progress stands now, so request it
			// only after the previous sub operation has finished. Example: started at 0, reported
			// 300, so the next starts at 300.
			return new SubOperationProgressVisitor(progressVisitor, m_ParentVolume, m_ParentTotalVolume);
		}

		///<summary>
		/// Muss gerufen werden, wenn mit dem aktuellen Visitor eine neuen Operation durchgeführt wird.
		///</summary>
		public void PrepareForNextSubOperation()
		{
			PrepareForNextSubOperation(m_ProgressVisitor);
		}

		///<summary>
		/// Muss gerufen werden, wenn mit dem aktuellen Visitor eine neuen Operation durchgeführt wird.
		///</summary>
		public void PrepareForNextSubOperation(IFileOperationProgressVisitor progressVisitor)
		{
			// For reuse, later Progress values are added on top of the progress reached so far.
			m_ParentStart = m_ParentVolume;
			m_ProgressVisitor = progressVisitor;
		}

		#region IFileOperationProgressVisitor Members

		/// <summary>
		/// <see cref="IFileOperationProgressVisitor"/>
		/// </summary>
		public void Progress(long volume, long totalVolume)
		{
			// The sub operation's totalVolume is ignored; the parent total is always reported.
			// Example: start 300, volume 50 reports 350 of the parent total.
			m_Volume = volume;
			m_ParentVolume = m_ParentStart + m_Volume;

			// Exceptions from the visitor are not caught here; wrap it in
			// ProgressVisitorSecurityFacade if needed.
			if (m_ProgressVisitor != null)
			{
				m_ProgressVisitor.Progress(m_ParentVolume, m_ParentTotalVolume);
			}
		}

		#endregion

		#endregion Public Interface

	}
}
