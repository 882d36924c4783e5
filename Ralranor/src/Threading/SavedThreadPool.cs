using System;
using System.Threading;

using Ralranor.Infrastructure;

namespace Ralranor.Threading
{
	/// <summary>
	/// Thread pool where exceptions are not lost in the threads.
	/// </summary>
	public class SavedThreadPool
	{

		/// <summary>
		/// Never assigned here, so callers without a handler get the silent one below.
		/// </summary>
		private static Infrastructure.A<Exception> _defaultExceptionHandler;

		/// <summary>
		/// Keeps the timer reachable from its own callback so it can dispose itself and is not
		/// collected before it fires.
		/// </summary>
		private class TimerContainer
		{
			/// <summary>
			/// hold timer from the time of start till work complete
			/// </summary>
			public Timer Timer { get; set; }
		}

		/// <summary>
		/// Save processing in a separate thread.
		/// </summary>
		/// <param name="callback">Method to be called</param>
		/// <param name="exceptionHandler">Handle exception occured in thread</param>
		public static void QueueUserWorkItem(WaitCallback callback, Infrastructure.A<Exception> exceptionHandler)
		{
			QueueUserWorkItem(callback, null, exceptionHandler);
		}

		/// <summary>
		/// Save processing in a separate thread.
		/// </summary>
		/// <param name="callback">Method to be called</param>
		/// <param name="state">Some object sent to the thread (the state parameter of WaitCallback)</param>
		/// <param name="exceptionHandler">Handle exception occured in thread</param>
		public static void QueueUserWorkItem(WaitCallback callback, object state, Infrastructure.A<Exception> exceptionHandler)
		{
			Ensure.ArgumentNotNull(callback, "callback");

			if (null == exceptionHandler)
			{
				// A null handler means exceptions from the callback are swallowed.
				exceptionHandler = e => { }/*silent*/ ;
			}

			TimerContainer container = new TimerContainer();
			// Created stopped (-1, -1) so container.Timer is assigned before the callback can read
			// it.
			container.Timer = new Timer(delegate
			{
				// Dispose is passed as the final step so the timer is released whether the
				// callback succeeds or fails.
				Workflow.Try(
				delegate { callback(state); },
				exceptionHandler,
				container.Timer.Dispose);
			}, null, -1, -1);
			// start the timer once; it is disposed when the work is complete.
			container.Timer.Change(0, -1);
		}
	}
}
