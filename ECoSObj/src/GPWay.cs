/*
 * Holds a From integer and two integer arrays, To and State, and each of them can be read and set
 * freely. A GPWay can be built empty and filled through the setters, or built directly with or
 * without states.
 */
namespace ECoSObj
{
    public class GPWay
    {
        int m_From;
        int[] m_To;
        int[] m_State;

        public int From
        {
            get
            {
                return m_From;
            }
            set
            {
                m_From = value;
            }
        }
        public int[] To
        {
            get
            {
                return m_To;
            }
            set
            {
                m_To = value;
            }
        }
        public int[] State
        {
            get
            {
                return m_State;
            }
            set
            {
                m_State = value;
            }
        }

        /// <summary>
        /// Leaves From at 0 and both arrays null until the setters are used.
        /// </summary>
        public GPWay()
        {
        }

        public GPWay(int from, int[] to, int[] state)
        {
            m_From = from;
            m_To = to;
            m_State = state;
        }

        /// <summary>
        /// Leaves State null, so code reading State must allow for a missing array.
        /// </summary>
        public GPWay(int from, int[] to)
            : this(from, to, null)
        {
        }
    }
}
