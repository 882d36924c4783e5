/*
 * Holds the state of one asynchronous operation. The worker stores a value or an exception with
 * SetResult or SetError, then Finish marks completion, signals the wait handle and invokes the
 * callback. End returns the value or rethrows the exception, and only once.
 */
using System;
using System.Threading;

namespace Ralranor.Threading
{


	public class AsyncResult : IAsyncResult
	{
		public AsyncResult( object asyncObject
			                   ,string method
						             ,AsyncCallback callback
						             ,object state
									)
		{
			AsyncObject = asyncObject;
			Callback = callback;
			AsyncState = state;
			Method = method;
			AsyncWaitHandle = new ManualResetEvent( false );
			CompletedSynchronously = false;
		}

		public object AsyncState{get; private set;}
		public System.Threading.WaitHandle AsyncWaitHandle{ get; private set;}

		public bool CompletedSynchronously{ get; private set;}
		public bool IsCompleted{get; private set;}



		public object AsyncObject{ get; private set;}
		public AsyncCallback Callback{get; private set;}
		public string Method{get; private set;}

		/// <summary>
		/// End does not block, so it reports whatever is set at the time of the call; a second call
		/// throws.
		/// </summary>
		public object End( string method )
		{
			if( _endCalled )
			{
				throw new InvalidOperationException("End already called");
			}
			_endCalled = true;
			if( _error != null )
			{
				throw _error;
			}
			return _result;
		}


		/// <summary>
		/// SetResult and SetError clear each other, so the later call wins.
		/// </summary>
		public void SetResult(object result )
		{
			_result = result;
			_error = null;
		}

		public void SetError(Exception error )
		{
			_result = null;
			_error = error;
		}
		public void Finish()
		{
			IsCompleted = true;
			((ManualResetEvent)AsyncWaitHandle).Set();
			if( Callback != null )
			{
				Callback(this);
			}
		}

		public bool Wait( TimeSpan timeout )
		{
			return Wait(this, timeout);	
		}

		/// <summary>
		/// Polls IsCompleted every millisecond; a timeout of zero or less waits with no limit, and
		/// e.g. a 500 ms timeout returns false once more than 500 ms have passed.
		/// </summary>
		public static bool Wait( IAsyncResult result, TimeSpan timeout )
		{
			int startTime = Environment.TickCount;
			while(!result.IsCompleted) 
			{
				if((timeout.Ticks > 0) && (Environment.TickCount - startTime > timeout.TotalMilliseconds)) 
				{
					return false;
				}
				Thread.Sleep(1);
			}	
			return true;

		}

		private bool _endCalled;
		private Exception _error;
		private object _result;

	}

}
