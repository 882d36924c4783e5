/*
 * Holds one static LogMulticast shared process-wide through Multicast.
 */
using Ralranor.Infrastructure;

namespace Ralranor.Log
{
	public class LogGlobal
	{
		static LogMulticast m_Multicast = new LogMulticast();

		public static LogMulticast Multicast
		{
			get { return m_Multicast; }
		}
	}
}
