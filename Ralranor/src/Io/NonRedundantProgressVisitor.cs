/*
 * Passes Progress on only when volume differs from the previous call's, so repeats are dropped;
 * the volume is recorded even when the inner visitor throws, and a null inner visitor is skipped.
 */
namespace Ralranor.Io
{
	public sealed class NonRedundantProgressVisitor
		: IFileOperationProgressVisitor
	{
		private IFileOperationProgressVisitor m_ProgressVisitor;
		private long m_LastVolume = int.MinValue;

		public NonRedundantProgressVisitor(IFileOperationProgressVisitor progressVisitor)
		{
			m_ProgressVisitor = progressVisitor;
		}

		#region IFileOperationProgressVisitor

		public void Progress(long volume, long totalVolume)
		{
			if (volume != m_LastVolume)
			{
				try
				{
					if (m_ProgressVisitor != null)
					{
						m_ProgressVisitor.Progress(volume, totalVolume);
					}
				}
				finally
				{
					m_LastVolume = volume;
				}
			}
		}

		#endregion
	}
}
