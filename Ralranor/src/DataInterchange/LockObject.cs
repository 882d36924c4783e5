/*
 * Carries the details of a lock: a Pnr, a Datum, optional Modul and Bemerkung texts, and the lock
 * file currently tied to it. Every property is a plain field with no checks, and only IsComplete
 * judges the values. The public constructors never set CurrentLockFile, so it stays null until it
 * is assigned separately.
 */
using System;

using Ralranor.Io;

namespace Ralranor.DataInterchange
{
    /// <summary>
    /// Informations on lock
    /// </summary>
    public class LockObject
    {
        private DateTime m_Datum;

        private string m_Modul;
        private string m_Bemerkung;
        private IFile m_CurrentLockFile;
        private string m_Pnr;

        // internal to generate an instance of it
        internal LockObject ()
        {
        }

        /// <summary>
        /// Chains with null for Modul and Bemerkung.
        /// </summary>
        public LockObject(string pnr, DateTime date)
            : this(pnr, date, null, null)
        {
        }
        
        public LockObject(string pnr, DateTime date, string modul, string bemerkung)
        {
            m_Pnr = pnr;
            Datum = date;
            m_Modul = modul;
            m_Bemerkung = bemerkung;
        }

        /// <summary>
        /// True only when Datum is not DateTime.MinValue and Pnr is non-null and non-empty; Modul,
        /// Bemerkung and CurrentLockFile are ignored. An object from the internal parameterless
        /// constructor therefore starts incomplete, because its Datum defaults to MinValue.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                if (Datum == DateTime.MinValue)
                    return false;
                if (Pnr == null || Pnr.Length <= 0)
                    return false;

                return true;
            }
        }

        public IFile CurrentLockFile
        {
            get
            {
                return m_CurrentLockFile;
            }
            set
            {
                m_CurrentLockFile = value;
            }
        }

        public DateTime Datum
        {
            get
            {
                return m_Datum;
            }
            set
            {
                m_Datum = value;
            }
        }

        public string Modul
        {
            get
            {
                return m_Modul;
            }
            set
            {
                m_Modul = value;
            }
        }

        public string Bemerkung
        {
            get
            {
                return m_Bemerkung;
            }
            set
            {
                m_Bemerkung = value;
            }
        }

        public string Pnr
        {
            get
            {
                return m_Pnr;
            }
            set
            {
                m_Pnr = value;
            }
        }
    }
}
