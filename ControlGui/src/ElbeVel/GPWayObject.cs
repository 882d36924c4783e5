/*
 * Pairs a GleisplanControl with an integer From value, both fixed at construction and exposed
 * read-only.
 */
namespace ElbeVel
{
    public class GPWayObject
    {
        private GleisplanControl m_Control;
        private int m_From;

        public GleisplanControl Control
        {
            get { return m_Control; }
        }

        public int From
        {
            get { return m_From; }
        }

        public GPWayObject(GleisplanControl control, int from)
        {
            m_Control = control;
            m_From = from;
        }
    }
}
