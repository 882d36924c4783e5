/*
 * Holds one integer per side of a track element and derives the values for a rotated or mirrored
 * placement. RotateFlipConnections reads the four stored values, reorders them by a fixed
 * permutation chosen by the RotateFlipType and returns them in a new instance, so an instance
 * never changes after construction.
 */
using System.Drawing;

namespace ControlGui
{
    public class GPObjectExConnections
    {
        /// <summary>
        /// Values for sides 1 to 4, settable only through the constructor; the type table in
        /// GPObjectExTypes fills them with 0 to 3.
        /// </summary>
        public int Connection1 { get; private set; }
        public int Connection2 { get; private set; }
        public int Connection3 { get; private set; }
        public int Connection4 { get; private set; }

        /// <summary>
        /// Each case copies old side values into new positions, and RotateNoneFlipNone copies them
        /// unchanged. The eight cases cover every distinct RotateFlipType value, since the other
        /// enum names are aliases of these, so all four results stay 0 only for a number cast
        /// outside the enum.
        /// </summary>
        public GPObjectExConnections RotateFlipConnections(RotateFlipType rotateFlipType)
        {
            int c1 = 0;
            int c2 = 0;
            int c3 = 0;
            int c4 = 0;

            switch (rotateFlipType)
            {
                case RotateFlipType.RotateNoneFlipNone:
                    c1 = Connection1;
                    c2 = Connection2;
                    c3 = Connection3;
                    c4 = Connection4;
                    break;

                // Quarter turn: new side 1 takes old side 2, 2 takes 3, 3 takes 4 and 4 takes 1,
                // the same move as the side mapping in GPObjectExWayPoint. Example: (1,0,1,0)
                // becomes (0,1,0,1).
                case RotateFlipType.Rotate90FlipNone:
                    c1 = Connection2;
                    c2 = Connection3;
                    c3 = Connection4;
                    c4 = Connection1;
                    break;

                case RotateFlipType.Rotate180FlipNone:
                    c1 = Connection3;
                    c2 = Connection4;
                    c3 = Connection1;
                    c4 = Connection2;
                    break;

                case RotateFlipType.Rotate270FlipNone:
                    c1 = Connection4;
                    c2 = Connection1;
                    c3 = Connection2;
                    c4 = Connection3;
                    break;

                // Mirror: sides 1 and 3 trade values while 2 and 4 keep theirs, so (1,1,0,0)
                // becomes (0,1,1,0).
                case RotateFlipType.RotateNoneFlipX:
                    c1 = Connection3;
                    c2 = Connection2;
                    c3 = Connection1;
                    c4 = Connection4;
                    break;

                case RotateFlipType.Rotate90FlipX:
                    c1 = Connection4;
                    c2 = Connection3;
                    c3 = Connection2;
                    c4 = Connection1;
                    break;

                case RotateFlipType.Rotate180FlipX:
                    c1 = Connection1;
                    c2 = Connection4;
                    c3 = Connection3;
                    c4 = Connection2;
                    break;

                case RotateFlipType.Rotate270FlipX:
                    c1 = Connection2;
                    c2 = Connection1;
                    c3 = Connection4;
                    c4 = Connection3;
                    break;
            }

            // The receiver is left untouched, so the base connections can be rotated again for
            // another orientation.
            return new GPObjectExConnections(c1, c2, c3, c4);
        }

        public GPObjectExConnections(int connection1, int connection2, int connection3, int connection4)
        {
            Connection1 = connection1;
            Connection2 = connection2;
            Connection3 = connection3;
            Connection4 = connection4;
        }
    }
}
