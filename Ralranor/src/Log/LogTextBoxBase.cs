/*
 * Shows log entries in a Windows Forms text box. OnWrite formats each entry that passes the level
 * check and appends it to a StringBuilder. OnFlush takes the buffered text, starts a fresh buffer
 * and queues an update onto the control's UI thread. The update appends the text, keeps only the
 * last MaxBufferSize characters, and then either moves the caret to the end or restores its
 * previous position.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Ralranor.Infrastructure;

namespace Ralranor.Log
{

    public class LogTextBoxBase : LoggerSkeleton
    {
        private readonly TextBoxBase m_Control;
        private StringBuilder m_StringBuilder;

        public bool AutoScroll
        {
            get;
            set;
        }

        public bool AutoFlush
        {
            get;
            set;
        }

        /// <summary>
        /// Upper bound on the control's text in characters, 4096 by default. Beyond it, the oldest
        /// text is cut from the front.
        /// </summary>
        public int MaxBufferSize
        {
            get;
            set;
        }

        public LogTextBoxBase(TextBoxBase control)
        {
            Ensure.ArgumentNotNull(control, "control");
            m_Control = control;
            MaxBufferSize = 4 * 1024;
            AutoFlush = true;
            m_StringBuilder = new StringBuilder();
        }

        protected override void OnWrite(LogLevel level, bool forced, string message, string source, DateTime time, TimeSpan diffLastWrite, string callingThreadId)
        {
            // Forced entries bypass the level filter. With AutoFlush on, OnFlush runs after every
            // call, even when the entry was filtered out and the buffer is empty.
            if ((int) level >= (int) MinimumLevel ||
                forced)
            {
                string m;
                m = LogUtilities.FormatMessage(level,
                                               message,
                                               source,
                                               time,
                                               diffLastWrite,
                                               callingThreadId);
                m_StringBuilder.AppendLine(m);
            }
            if (this.AutoFlush)
            {
                this.OnFlush();
            }
        }

        protected override void OnFlush()
        {
            // The buffer is swapped before the delegate runs. Entries written in the meantime go
            // to the new builder, and the delegate sees only its own captured text, which is
            // dropped if the control is already disposed.
            string messages = m_StringBuilder.ToString();
            m_StringBuilder = new StringBuilder();
            EventHandler invoker;
            invoker = delegate
            {
                int selectionStart;
                int newLength;

                // Read before Text is reassigned, so the caret can be put back when AutoScroll is
                // off.
                selectionStart = m_Control.SelectionStart;
                newLength = m_Control.Text.Length + messages.Length;
                // Example: with MaxBufferSize 4096, 4000 characters shown and 200 new ones,
                // newLength is 4200, so Substring(104) keeps the last 4096 characters.
                if (newLength <= this.MaxBufferSize)
                {
                    m_Control.Text += messages;
                }
                else
                {
                    m_Control.Text = (m_Control.Text + messages).Substring(newLength - this.MaxBufferSize);
                }
                if (this.AutoScroll)
                {
                    m_Control.SelectionStart = m_Control.Text.Length;
                }
                else
                {
                    m_Control.SelectionStart = selectionStart;
                }
                m_Control.ScrollToCaret();
            };
            // The control is updated through BeginInvoke, so the calling thread never waits for
            // the UI thread and entries reach the control in the order they were flushed. A control
            // without a window handle of its own is reached through its parent's; with no handle
            // anywhere the entries are dropped.
            if (!m_Control.IsDisposed)
            {
                try
                {
                    m_Control.BeginInvoke(invoker);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }
    }
}
