/*
 * Loads a track-plan image for an object in two numbered states, trying more and more general file
 * names until one resolves. The public method runs a fixed fallback chain of name patterns. The
 * private overload turns each pattern into a file name and looks for it first in the data
 * directory on disk, then through the resource helper.
 */
namespace ControlGui
{
    using System.Drawing;
    using System.IO;

    public static class ImageHelper
    {
        public static Image GleisplanBild(string dataDirectoryGleisobjekteBilder, string filenameMask, int state1, int state2)
        {
            // With mask "W" and states 2 and 1 the chain tries W_2_1.png, W_2_1.bmp, W_2_0.png,
            // W_2_0.bmp, W_0_1.png, W_0_1.bmp, W_0_0.png, W_0_0.bmp, and returns null only if
            // every attempt fails.
            Image image = GleisplanBild("{0}_{1}_{2}.png", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            if (image == null)
            {
                image = GleisplanBild("{0}_{1}_{2}.bmp", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            if (image == null)
            {
                // The second state is reset to 0 before the first, so the first state's own image
                // is preferred over the second's.
                image = GleisplanBild("{0}_{1}_0.png", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            if (image == null)
            {
                image = GleisplanBild("{0}_{1}_0.bmp", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            if (image == null)
            {
                image = GleisplanBild("{0}_0_{2}.png", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            if (image == null)
            {
                image = GleisplanBild("{0}_0_{2}.bmp", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            if (image == null)
            {
                image = GleisplanBild("{0}_0_0.png", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            if (image == null)
            {
                image = GleisplanBild("{0}_0_0.bmp", dataDirectoryGleisobjekteBilder, filenameMask, state1, state2);
            }
            return image;
        }

        private static Image GleisplanBild(string format, string dataDirectoryGleisobjekteBilder, string filenameMask, int state1, int state2)
        {
            // The format decides which arguments appear; the "_0" patterns simply ignore the state
            // they replace.
            string filename = string.Format(format, filenameMask, state1, state2);
            // A file in the data directory wins over a resource with the same name, so images on
            // disk can replace built-in ones.
            if (File.Exists(Path.Combine(dataDirectoryGleisobjekteBilder, filename)))
            {
                return Image.FromFile(Path.Combine(dataDirectoryGleisobjekteBilder, filename));
            }
            // The chain moves on to the next pattern only when this lookup yields null.
            return ElbeVel.ResourceHelper.GetResourceImage(filename);
        }
    }
}
