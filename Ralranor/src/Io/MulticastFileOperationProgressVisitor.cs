/*
 * Forwards each Progress call to every visitor given to the constructor, in array order, under one
 * shared lock, so calls from several threads reach them one at a time; with a null array nothing
 * happens.
 */
namespace Ralranor.Io
{
	[System.Diagnostics.DebuggerStepThrough]
	public class MulticastFileOperationProgressVisitor
		: IFileOperationProgressVisitor
	{
		private IFileOperationProgressVisitor[] m_Visitors;
		private object m_Sync = new object();

		public MulticastFileOperationProgressVisitor(params IFileOperationProgressVisitor[] visitors)
		{
			m_Visitors = visitors;
		}

		#region IFileOperationProgressVisitor

		public void Progress(long volume, long totalVolume)
		{
			lock(m_Sync)
			{
				if (m_Visitors != null)
				{
					foreach (IFileOperationProgressVisitor visitor in m_Visitors)
					{
						visitor.Progress(volume, totalVolume);
					}
				}
			}
		}

		#endregion
	}
}
