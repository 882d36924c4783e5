using System;
using System.Threading;
using Ralranor.Infrastructure;
using Ralranor.Log;

namespace Ralranor.Threading
{
	public class AsyncRequestManager
	{
		#region ctor

		public AsyncRequestManager( ILogger logger )
		{
			m_Logger = logger;
		}

		#endregion

		#region public Properties

		/// <summary>
		/// True only while a started request has not yet completed.
		/// </summary>
		public bool IsRequestPending
		{
			get{
				lock( m_Sync )
				{
					return m_Request != null && !m_Request.IsCompleted;
				}
			}
		}

		#endregion
		#region public Methoden


		/// <summary>
		/// Gibt ein IAsyncResult zurück, wenn zu diesem Zeitpunkt kein anderer <see cref="AsyncRequest"/> läuft. Gibt sonst <c>null</c> zurück.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="callback"></param>
		/// <param name="state"></param>
		/// <returns></returns>
		public IAsyncResult BeginRequest( AsyncRequest request, AsyncCallback callback, object state)
		{
			return BeginRequest(request,callback,state,ThreadPriority.Normal);
		}

		/// <summary>
		/// Returns null without starting anything while the previous request is still running; only
		/// one request is tracked at a time.
		/// </summary>
		public IAsyncResult BeginRequest( AsyncRequest request, AsyncCallback callback, object state, ThreadPriority priority)
		{
			Ensure.ArgumentNotNull( request, "request" );
	
			bool bValid;

			lock( m_Sync )
			{
				bValid = true;
				if( bValid )
				{
					// A completed previous request is replaced; no End is called on it here.
					bValid = bValid && ( m_Request == null || m_Request.IsCompleted );
					if( !bValid )
					{
						m_Logger.AddFormat( LogLevel.Error, "Vorgang ({0}) noch nicht beendet", "AsyncRequestManager.BeginRequest", m_Request );
					}
				}
				if( bValid )
				{
					m_Request = request;
					m_Request.Begin( callback, state, priority );
				}
				return  bValid ? m_Request : null;
			}
		}

		/// <summary>
		/// Validiert den derzeitlichen Vorgang.
		/// </summary>
		/// <param name="result"></param>
		public void ValidateRequest( IAsyncResult result )
		{
			Ensure.ArgumentNotNull( result, "result" );

			// Reference comparison: only the result returned by the latest BeginRequest passes.
			if( !Object.ReferenceEquals( result, m_Request ) )
			{
				throw new InvalidOperationException("Unbekannter Vorgang");
			}
		}

		/// <summary>
		/// Validiert den derzeitlichen Vorgang und prüft ob er den gewünschten Typ hat
		/// </summary>
		/// <param name="result"></param>
		/// <param name="expectedRequestType"></param>
		public void ValidateRequest( IAsyncResult result, Type expectedRequestType )
		{
			Ensure.ArgumentNotNull( expectedRequestType, "expectedRequestType" );

			ValidateRequest( result );

			// Subtypes of the expected type are accepted.
			if( !expectedRequestType.IsAssignableFrom( result.GetType() ) )
			{
				throw new InvalidOperationException("Der Vorgang besitzt den falschen Typ!");
			}
		}

		#endregion

		#region private members

		private ILogger m_Logger;
		private AsyncRequest m_Request;
		private object m_Sync = new object();
		#endregion
	}
}
