/*
 * Holds an ID and an integer state for one numbered object, and raises OnStateChanged when that
 * state changes. The ID is fixed by the constructor, while State can be set at any time.
 * Subscribers receive the ID together with the old and new values.
 */
namespace ECoSObj
{
    using ECoSCom;
    using ECosMisc;
    using Ralranor.Log;
    using System;

    public class ECoSSchalter : IDisposable
    {
        ILogger m_Logger;
        int m_ID;
        int m_State;
        CGCom m_ECoSCom;

        public event OnStateChangedEvent OnStateChanged;

        public override string ToString()
        {
            // The display number is the ID minus 100000, plus one, zero-padded to three digits: ID
            // 100004 gives 005.
            return String.Format(Localization.GetString("Schalter {0}"), 
                (this.ID - 100000 + 1).ToString().PadLeft(3, '0'));
        }

        public int ID
        {
            get
            {
                return m_ID;
            }
        }

        public int State
        {
            get
            {
                return m_State;
            }
            set
            {
                // Assigning the current value again raises no event, so subscribers hear only of
                // actual changes.
                if (value != m_State)
                {
                    // The previous value is saved before it is overwritten so the event can report
                    // both values.
                    int lOld = m_State;
                    m_State = value;

                    if (this.OnStateChanged != null)
                        OnStateChanged(this.ID, lOld, m_State);
                }
            }
        }

        public ECoSSchalter(ILogger logger, int id, CGCom ecosCom)
        {
            m_Logger = logger;
            m_ID = id;
            m_ECoSCom = ecosCom;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Handlers receive the ID first, then the previous state and the new state.
        /// </summary>
        public delegate void OnStateChangedEvent(int id, int stateOld, int stateNew);
    }
}
