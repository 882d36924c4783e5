/*
 * Runs a subclass's OnDoWork on a BackgroundWorker and exposes it through the Begin/End
 * asynchronous pattern, with Run as a blocking wrapper around both. BeginRun stores the state
 * object and creates a fresh worker and AsyncResult. DoWork, on the worker thread, records either
 * the returned value or the thrown exception on that AsyncResult and then finishes it. EndRun
 * waits on it, clears the stored result so the instance can start again, and returns the value
 * from End("BeginRun") cast to T. An instance runs one operation at a time: BeginRun throws if
 * called again before EndRun.
 */
using System;
using System.ComponentModel;
using System.Threading;

using Ralranor.Infrastructure;

namespace Ralranor.Threading
{
	public abstract class AsyncRunner<TArgs> : IAsyncRunner<TArgs>
	{
		/// <summary>
		/// Non-null from BeginRun until EndRun, so it acts as the busy flag and carries the outcome
		/// from the worker thread to EndRun.
		/// </summary>
		private AsyncResult _asyncResult;
		private BackgroundWorker _backgroundWorker;
		private object _stateObject;
		private EventHandler<ProgressChangedEventArgs> _progressChanged;

		/// <summary>
		/// Called on the worker thread; userState is the stateObject given to BeginRun. Its return
		/// value, or any exception it throws, is what EndRun later reads.
		/// </summary>
		protected abstract T OnDoWork<T>(object sender, TArgs args, object userState);

		public T Run<T>(TArgs args)
		{
			// Blocks the caller until the work completes, passing no callback and no state.
			return EndRun<T>(BeginRun<T>(args, null, null));
		}

		public IAsyncResult BeginRun<T>(TArgs args, AsyncCallback callback, object stateObject)
		{
			Ensure.ArgumentNotNull(args, "args");

			if (_asyncResult != null)
			{
				throw new InvalidOperationException("Der Vorgang läuft bereits.");
			}

			_stateObject = stateObject;
			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.WorkerReportsProgress = false;
			_backgroundWorker.WorkerSupportsCancellation = false;
			// The handler is bound to this T so that DoWork can call OnDoWork<T>.
			_backgroundWorker.DoWork += new DoWorkEventHandler(DoWork<T>);
			// Created before RunWorkerAsync so that DoWork never reads a null _asyncResult.
			_asyncResult = new AsyncResult(this, "BeginRun", callback, stateObject);
			_backgroundWorker.RunWorkerAsync(args);
			return _asyncResult;
		}

		public T EndRun<T>(IAsyncResult result)
		{
			Ensure.ArgumentNotNull(result, "result");

			AsyncResult asyncResult = result as AsyncResult;
			// Rejects results that come from another runner or from another method name.
			if ((asyncResult == null) || (asyncResult.AsyncObject != this) || (asyncResult.Method != "BeginRun"))
			{
				throw new InvalidOperationException("Der Vorgang wurde noch nicht gestartet.");
			}

			asyncResult.Wait(TimeSpan.MaxValue);
			// Cleared only after the wait, so a BeginRun attempted during the wait still throws.
			_asyncResult = null;
			return (T)asyncResult.End("BeginRun");
		}


		#region IAsyncRunner Members

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged
		{
			add
			{
				// Subscribes without locking. Combine is retried until CompareExchange finds the
				// field unchanged, so concurrent subscribers do not overwrite each other.
				EventHandler<ProgressChangedEventArgs> localProgressChanged = _progressChanged;
				EventHandler<ProgressChangedEventArgs> tempHandler;
				do
				{
					tempHandler = localProgressChanged;
					EventHandler<ProgressChangedEventArgs> combinedHandler = (EventHandler<ProgressChangedEventArgs>) Delegate.Combine(tempHandler, value);
					localProgressChanged = Interlocked.CompareExchange(ref _progressChanged, combinedHandler, tempHandler);
				} while (localProgressChanged != tempHandler);
			}
			remove
			{
				EventHandler<ProgressChangedEventArgs> localProgressChanged = _progressChanged;
				EventHandler<ProgressChangedEventArgs> tempHandler;
				do
				{
					tempHandler = localProgressChanged;
					EventHandler<ProgressChangedEventArgs> removedHandler = (EventHandler<ProgressChangedEventArgs>)Delegate.Remove(tempHandler, value);
					localProgressChanged = Interlocked.CompareExchange(ref _progressChanged, removedHandler, tempHandler);
				} while (localProgressChanged != tempHandler);
			}
		}

		public void ReportProgress(int percentProgress)
		{
			ReportProgress(percentProgress, null);
		}

		#endregion

		protected void ReportProgress(int percentProgress, object userState)
		{
			_progressChanged.Call(this, new ProgressChangedEventArgs(percentProgress, userState));
		}

		private void DoWork<T>(object sender, DoWorkEventArgs e)
		{
			try
			{
				object result = OnDoWork<T>(sender, (TArgs)e.Argument, _stateObject);
				_asyncResult.SetResult(result);
			}
			catch (Exception ex)
			{
				_asyncResult.SetError(ex);
			}
			// Reached on both the result path and the error path, so the operation is finished
			// even when OnDoWork throws.
			_asyncResult.Finish();
		}
	}
}
