/*
 * Static entry point that forwards operational messages to one replaceable persistor and caches
 * the device and mandant ids, so whichever is set first, the persistor is handed the latest ids.
 * Persisting with no persistor set does nothing, and persistor exceptions are swallowed unless
 * SwallowExceptions is turned off.
 */
using Ralranor.Infrastructure;
using Ralranor.Operating.Messages;

namespace Ralranor.Operating
{
	public static class OperationalMessageServicePoint
	{
		private static volatile IOperationalMessagePersistor m_Persistor;
		private static volatile string m_DeviceId;
		private static volatile string m_MandantId;

		public static void SetPersistor(IOperationalMessagePersistor persistor)
		{
			m_Persistor = persistor;
			if (persistor != null)
			{
				persistor.SetDeviceId(m_DeviceId);
				persistor.SetMandantId(m_MandantId);
			}
		}
		public static void SetDeviceId(string id)
		{
			m_DeviceId = id;
			// Copying the volatile field to a local keeps the null check and the call on the same
			// instance if another thread swaps the persistor meanwhile.
			IOperationalMessagePersistor persistor = m_Persistor;
			if (persistor != null)
			{
				persistor.SetDeviceId(id);
			}
		}
		public static void SetMandantId(string id)
		{
			m_MandantId = id;
			IOperationalMessagePersistor persistor = m_Persistor;
			if (persistor != null)
			{
				persistor.SetMandantId(id);
			}
		}

		public static void Persist(AbstractOperationalMessage message)
		{
			// The argument check sits outside the try block, so what it raises is not subject to
			// SwallowExceptions.
			Ensure.ArgumentNotNull(message, "message");

			try
			{
				IOperationalMessagePersistor persistor = m_Persistor;
				if (persistor != null)
				{
					persistor.Persist(message);	
				}
			}
			catch
			{
				if (!SwallowExceptions)
				{
					throw;
				}
			}
		}

		private static volatile bool m_SwallowExceptions = true;
		public static bool SwallowExceptions
		{
			get { return m_SwallowExceptions; }
			set { m_SwallowExceptions = value; }
		}
	}
}
