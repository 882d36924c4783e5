/*
 * Describes one directed way through a track element, from one waypoint to another, and the switch
 * state in which it applies. RotateFlipWay returns a copy whose two ends are moved by the side
 * mapping in GPObjectExWayPoint, with the state kept. RotateFlipPosition applies the same side
 * mapping to a bare side number.
 */
using System.Drawing;

namespace ControlGui
{
    public class GPObjectExWay
    {
        public GPObjectExWayPoint From { get; private set; }
        public GPObjectExWayPoint To { get; private set; }
        public int State { get; private set; }

        /// <summary>
        /// Cases not listed, including RotateNoneFlipNone, return the position unchanged. For a
        /// rotation, any value other than 1, 2 or 3 is treated like 4; under Rotate90FlipNone, for
        /// example, 0 becomes 3. Example: 1 under Rotate90FlipNone becomes 4.
        /// </summary>
        public int RotateFlipPosition(int position, RotateFlipType rotateFlipType)
        {
            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate90FlipNone:
                    position = position == 3 ? 2 : position == 2 ? 1 : position == 1 ? 4 : 3;
                    break;

                case RotateFlipType.Rotate180FlipNone:
                    position = position == 3 ? 1 : position == 2 ? 4 : position == 1 ? 3 : 2;
                    break;

                case RotateFlipType.Rotate270FlipNone:
                    position = position == 3 ? 4 : position == 2 ? 3 : position == 1 ? 2 : 1;
                    break;

                case RotateFlipType.RotateNoneFlipX:
                    position = position == 3 ? 1 : position == 1 ? 3 : position;
                    break;

                case RotateFlipType.Rotate90FlipX:
                    position = position == 3 ? 4 : position == 2 ? 1 : position == 1 ? 2 : 3;
                    break;

                case RotateFlipType.Rotate180FlipX:
                    position = position == 3 ? 3 : position == 2 ? 4 : position == 1 ? 1 : 2;
                    break;

                case RotateFlipType.Rotate270FlipX:
                    position = position == 3 ? 2 : position == 2 ? 3 : position == 1 ? 4 : 1;
                    break;
            }

            return position;
        }

        public GPObjectExWay RotateFlipWay(RotateFlipType rotateFlipType)
        {
            // Both ends are mapped with the same RotateFlipType, and State is copied, so the way
            // keeps its switch state after rotation.
            return new GPObjectExWay(From.RotateFlipWayPoint(rotateFlipType), To.RotateFlipWayPoint(rotateFlipType), State);
        }

        public GPObjectExWay(GPObjectExWayPoint from, GPObjectExWayPoint to, int state)
        {
            From = from;
            To = to;
            State = state;
        }
    }
}
