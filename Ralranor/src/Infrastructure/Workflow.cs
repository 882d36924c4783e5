/*
 * Runs a caller-supplied delegate and deals with its exceptions. Retry runs it again after
 * failures until it succeeds, a limit is reached or a filter refuses. Try catches any Exception,
 * hands it to a handler and reports failure through a false or default return. The overloads
 * without a result wrap the call in a lambda returning true, so one generic loop serves both
 * kinds. The finallyHandler variants run their cleanup after success and failure alike.
 */
using System;

namespace Ralranor.Infrastructure
{
    public static class Workflow
    {
        #region retry

        /// <summary>
        /// Retries on every exception, since the filter always answers true.
        /// </summary>
        public static void Retry(A action, int maximumRetries)
        {
            Retry(() => { action(); return true; }, maximumRetries, e => true);
        }

        public static void Retry(A action, int maximumRetries, F<Exception, bool> retry)
        {
            Retry(() => { action(); return true; }, maximumRetries, retry);
        }

        public static T Retry<T>(F<T> action, int maximumRetries)
        {
            return Retry(action, maximumRetries, e => true);
        }

        /// <summary>
        /// Total attempts are maximumRetries plus one. With maximumRetries 2, the first two
        /// failures leave retries at 1 and 2 and loop again; the third failure finds 2 &gt;= 2 and
        /// rethrows. Zero or a negative limit allows a single attempt. There is no delay between
        /// attempts.
        /// </summary>
        public static T Retry<T>(F<T> action, int maximumRetries, F<Exception, bool> retry)
        {
            int retries = 0;
            while (true)
            {
                try
                {
                    return action();
                }
                catch (Exception e)
                {
                    // The limit is checked before the filter, so the filter is not consulted for
                    // the last failure. throw; rethrows the caught exception with its original
                    // stack trace.
                    if (retries++ >= maximumRetries)
                    {
                        throw;
                    }
                    // A false answer ends retrying at once, whatever attempts remain.
                    if (!retry(e))
                    {
                        throw;
                    }
                }
            }
        }

        #endregion

        #region Try

        /// <summary>
        /// Returns true when action completes. Any exception goes to exceptionHandler and yields
        /// false, but an exception thrown by the handler itself propagates to the caller.
        /// </summary>
        public static bool Try(A action, A<Exception> exceptionHandler)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                return false;
            }
        }

        /// <summary>
        /// finallyHandler runs after either outcome, including when exceptionHandler throws.
        /// </summary>
        public static bool Try(A action, A<Exception> exceptionHandler, A finallyHandler)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                return false;
            }
            finally
            {
                finallyHandler();
            }
        }

        /// <summary>
        /// message is handed unchanged to exceptionHandler alongside the caught exception.
        /// </summary>
        public static bool Try(A action, A<Exception, string> exceptionHandler, string message)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e, message);
                return false;
            }
        }

        public static bool Try(A action, A<Exception, string> exceptionHandler, string message, A finallyHandler)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e, message);
                return false;
            }
            finally
            {
                finallyHandler();
            }
        }

        /// <summary>
        /// On failure this returns default(T), which is null for reference types and 0 for int. A
        /// failed call therefore cannot be told from an action that returned that value; the out
        /// overloads below separate the two cases.
        /// </summary>
        public static T Try<T>(F<T> action, A<Exception> exceptionHandler)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                return default(T);
            }
        }

        public static T Try<T>(F<T> action, A<Exception> exceptionHandler, A finallyHandler)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                return default(T);
            }
            finally
            {
                finallyHandler();
            }
        }

        public static T Try<T>(F<T> action, A<Exception, string> exceptionHandler, string message)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                exceptionHandler(e, message);
                return default(T);
            }
        }

        public static T Try<T>(F<T> action, A<Exception, string> exceptionHandler, string message, A finallyHandler)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                exceptionHandler(e, message);
                return default(T);
            }
            finally
            {
                finallyHandler();
            }
        }

        /// <summary>
        /// result holds the action's value on success and default(T) on failure, and the bool says
        /// which case occurred.
        /// </summary>
        public static bool Try<T>(F<T> action, A<Exception> exceptionHandler, out T result)
        {
            try
            {
                result = action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                result = default(T);
                return false;
            }
        }

        public static bool Try<T>(F<T> action, A<Exception> exceptionHandler, A finallyHandler, out T result)
        {
            try
            {
                result = action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e);
                result = default(T);
                return false;
            }
            finally
            {
                finallyHandler();
            }
        }

        public static bool Try<T>(F<T> action, A<Exception, string> exceptionHandler, string message, out T result)
        {
            try
            {
                result = action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e, message);
                result = default(T);
                return false;
            }
        }

        public static bool Try<T>(F<T> action, A<Exception, string> exceptionHandler, string message, A finallyHandler, out T result)
        {
            try
            {
                result = action();
                return true;
            }
            catch (Exception e)
            {
                exceptionHandler(e, message);
                result = default(T);
                return false;
            }
            finally
            {
                finallyHandler();
            }
        }

        #endregion
    }
}
