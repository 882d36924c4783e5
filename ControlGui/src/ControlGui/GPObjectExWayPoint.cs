/*
 * Holds a point on one of the four sides of a track element together with a level, and returns a
 * moved copy for a rotated or mirrored placement. The instance is never changed; rotation maps the
 * side and keeps the level.
 */
using System.Drawing;

namespace ControlGui
{
    public class GPObjectExWayPoint
    {
        public int Side { get; private set; }
        public int Level { get; private set; }

        /// <summary>
        /// Rotate90FlipNone moves each side down by one with wrap-around: 3→2, 2→1, 1→4, 4→3.
        /// Values other than 1, 2 and 3 are treated like 4 in the rotation cases, and
        /// RotateNoneFlipNone leaves the side unchanged.
        /// </summary>
        public GPObjectExWayPoint RotateFlipWayPoint(RotateFlipType rotateFlipType)
        {
            int side = Side;

            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate90FlipNone:
                    side = side == 3 ? 2 : side == 2 ? 1 : side == 1 ? 4 : 3;
                    break;

                case RotateFlipType.Rotate180FlipNone:
                    side = side == 3 ? 1 : side == 2 ? 4 : side == 1 ? 3 : 2;
                    break;

                case RotateFlipType.Rotate270FlipNone:
                    side = side == 3 ? 4 : side == 2 ? 3 : side == 1 ? 2 : 1;
                    break;

                case RotateFlipType.RotateNoneFlipX:
                    // Mirror: sides 1 and 3 swap, and every other value, including 2 and 4, stays.
                    side = side == 3 ? 1 : side == 1 ? 3 : side;
                    break;

                case RotateFlipType.Rotate90FlipX:
                    side = side == 3 ? 4 : side == 2 ? 1 : side == 1 ? 2 : 3;
                    break;

                case RotateFlipType.Rotate180FlipX:
                    side = side == 3 ? 3 : side == 2 ? 4 : side == 1 ? 1 : 2;
                    break;

                case RotateFlipType.Rotate270FlipX:
                    side = side == 3 ? 2 : side == 2 ? 3 : side == 1 ? 4 : 1;
                    break;
            }

            // Level is copied unchanged, so a point at level 2 stays at level 2 after any
            // rotation.
            return new GPObjectExWayPoint(side, Level);
        }
        
        public GPObjectExWayPoint(int side, int level)
        {
            Side = side;
            Level = level;
        }
    }
}
