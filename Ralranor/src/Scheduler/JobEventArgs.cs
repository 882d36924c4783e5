/*
 * Carries what a start-up handler needs: a process description built from the application name and
 * command line with the shell switched off, a duration that the Scheduler uses as the child's exit
 * timeout, and a Cancel flag that the handler sets to skip the start.
 */
using System;
using System.Diagnostics;

namespace Ralranor.Scheduler
{
    public class JobEventArgs : System.EventArgs
    {
        private ProcessStartInfo m_StartInfo;
        private int m_Duration;
        private bool m_Cancel;

        public JobEventArgs(string appName, string cmdLine, int duration)
        {
            m_StartInfo = new ProcessStartInfo(appName);
            m_StartInfo.Arguments = cmdLine;
            m_StartInfo.UseShellExecute = false;
            m_StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
 
            m_Duration = duration;
            m_Cancel = false;
        }

        public ProcessStartInfo StartInfo
        {
            get { return m_StartInfo; }
        }

        public int Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public bool Cancel
        {
            get { return m_Cancel; }
            set { m_Cancel = value; }
        }
    }
}
