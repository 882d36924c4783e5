/*
 * Groups a type code, an external flag, a byte array of states, a filename mask and an array of
 * GPWay entries. These values are set once in the constructor and exposed through get-only
 * properties. The arrays are stored and returned as given, not copied, so callers can still change
 * their contents.
 */
namespace ECoSObj
{
    using System;

    public class GPObject
    {
        bool m_External;
        int m_Type;
        byte[] m_States;
        string m_FilenameMask;
        GPWay[] m_Ways;

        public bool External
        {
            get
            {
                return m_External;
            }
        }
        public int Type
        {
            get
            {
                return m_Type;
            }
        }
        public byte[] States
        {
            get
            {
                return m_States;
            }
        }
        public string FilenameMask
        {
            get
            {
                return m_FilenameMask;
            }
        }
        public GPWay[] Ways
        {
            get
            {
                return m_Ways;
            }
        }

        /// <summary>
        /// Each argument is stored as passed, with no null or length checks.
        /// </summary>
        public GPObject(bool external, int type, byte[] states, string filenameMask, GPWay[] gpWays)
        {
            m_External = external;
            m_Type = type;
            m_States = states;
            m_FilenameMask = filenameMask;
            m_Ways = gpWays;
        }
    }
}
