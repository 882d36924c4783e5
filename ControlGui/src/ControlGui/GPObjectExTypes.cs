/*
 * Builds, on first use, a static catalog of track element types and renders their images. Init
 * creates ten shapes, each in eight orientations, giving 80 entries whose Type numbers run from 0
 * to 79 in creation order. Each entry stores the shape's switch state count, S88 contact count,
 * block support, side connections and directed ways, together with an image identifier and its
 * RotateFlipType. GetImage builds a bitmap file name from the identifier and the two states, loads
 * it from disk or from embedded resources, rotates it and can draw a red frame around it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ControlGui
{
    public class GPObjectExTypes
    {
        /// <summary>
        /// Eight distinct orientations; their order fixes the position of each orientation inside a
        /// shape's block of eight type numbers.
        /// </summary>
        static List<RotateFlipType> SupportedRotateFlipTypes = new List<RotateFlipType>() {
            RotateFlipType.RotateNoneFlipNone,
            RotateFlipType.Rotate90FlipNone,
            RotateFlipType.Rotate180FlipNone,
            RotateFlipType.Rotate270FlipNone,
            RotateFlipType.RotateNoneFlipX,
            RotateFlipType.Rotate90FlipX,
            RotateFlipType.Rotate180FlipX,
            RotateFlipType.Rotate270FlipX
        };

        /// <summary>
        /// Set only at the end of Init, after every entry has been added.
        /// </summary>
        static bool m_Initialized = false;
        static List<GPObjectExTypes> m_GPObjects;
        public static List<GPObjectExTypes> GPObjects 
        {
            // The first read of GPObjects builds the list; later reads return the same list.
            get
            {
                if (!m_Initialized)
                {
                    Init();
                }

                return m_GPObjects;
            }
        }
        
        /// <summary>
        /// Every shape loop runs eight times, so Type = shape index × 8 + orientation index.
        /// Example: Type 25 = 3 × 8 + 1, which is "weiche2" with Rotate90FlipNone. Connections and
        /// ways are passed unrotated to all eight entries of a shape; only the stored RotateFlip
        /// differs between them.
        /// </summary>
        static void Init()
        {
            m_GPObjects = new List<GPObjectExTypes>();

            int type = 0;

            // Gerades Gleissegment
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Arguments in order: type, switch state count, S88 contact count, block support,
                // connections, ways, identifier, orientation. A straight piece joins sides 1 and
                // 3, with one way in each direction, both usable in state 0.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 1, true, new GPObjectExConnections(1, 0, 1, 0),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0)
                    }, "gerade", rft));
            }

            // Kurve
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Joins sides 1 and 2; "schraege" below uses the same connections and ways and
                // differs only in identifier.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 1, true, new GPObjectExConnections(1, 1, 0, 0),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(2, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(1, 1), 0)
                    }, "kurve", rft));
            }

            // Schräges Gleissegment
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 1, true, new GPObjectExConnections(1, 1, 0, 0),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(2, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(1, 1), 0)
                    }, "schraege", rft));
            }

            // Zweiweg-Weiche "re"
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Two switch states: the ways between sides 1 and 3 belong to state 0 and the ways
                // between sides 1 and 4 to state 1.
                m_GPObjects.Add(new GPObjectExTypes(type++, 2, 1, false, new GPObjectExConnections(1, 0, 1, 1),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(4, 1), 1),
                        new GPObjectExWay(new GPObjectExWayPoint(4, 1), new GPObjectExWayPoint(1, 1), 1)
                    }, "weiche2", rft));
            }

            // Dreiweg-Weiche
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Three switch states, each with one way pair from side 1: to side 3 in state 0,
                // to side 2 in state 1 and to side 4 in state 2.
                m_GPObjects.Add(new GPObjectExTypes(type++, 3, 1, false, new GPObjectExConnections(1, 1, 1, 1),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(2, 1), 1),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(1, 1), 1),
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(4, 1), 2),
                        new GPObjectExWay(new GPObjectExWayPoint(4, 1), new GPObjectExWayPoint(1, 1), 2)
                    }, "weiche3", rft));
            }

            // Gleiskreuzung
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Two crossing way pairs, 1–3 and 2–4, both in state 0, with one S88 contact and
                // block support.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 1, true, new GPObjectExConnections(1, 1, 1, 1),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(4, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(4, 1), new GPObjectExWayPoint(2, 1), 0)
                    }, "kreuzung", rft));
            }

            // Gleisübergang
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Same ways as "kreuzung", but with two S88 contacts and no block support.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 2, false, new GPObjectExConnections(1, 1, 1, 1),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(4, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(4, 1), new GPObjectExWayPoint(2, 1), 0)
                    }, "uebergang", rft));
            }

            // Schräger Gleisübergang
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // The second way pair ends on side 3 at level 2, and side 3 has connection value
                // 2.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 2, false, new GPObjectExConnections(1, 1, 2, 0),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(3, 2), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 2), new GPObjectExWayPoint(2, 1), 0)
                    }, "uebergang_schraeg", rft));
            }

            // Schräger Gleisübergang
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Like the entry above, but the second pair ends on side 3 at level 0 and side 3
                // has connection value 3.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 2, false, new GPObjectExConnections(1, 1, 3, 0),
                    new List<GPObjectExWay>()
                    {
                        new GPObjectExWay(new GPObjectExWayPoint(1, 1), new GPObjectExWayPoint(3, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 1), new GPObjectExWayPoint(1, 1), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(2, 1), new GPObjectExWayPoint(3, 0), 0),
                        new GPObjectExWay(new GPObjectExWayPoint(3, 0), new GPObjectExWayPoint(2, 1), 0)
                    }, "uebergang_schraeg_B", rft));
            }

            // Prellbock
            foreach (RotateFlipType rft in SupportedRotateFlipTypes)
            {
                // Only side 1 has a connection, and the way list is empty.
                m_GPObjects.Add(new GPObjectExTypes(type++, 0, 1, true, new GPObjectExConnections(1, 0, 0, 0),
                    new List<GPObjectExWay>(), "stopper", rft));
            }

            m_Initialized = true;
        }

        /// <summary>
        /// Linear search in creation order; the first entry with a matching Type is returned, and
        /// null comes back for any number outside 0 to 79.
        /// </summary>
        public static GPObjectExTypes FromType(int type)
        {
            foreach (GPObjectExTypes t in GPObjects)
            {
                if (t.Type == type)
                {
                    return t;
                }
            }

            return null;
        }

        /// <summary>
        /// States become part of the file name: identifier "weiche2" with switch state 1 and S88
        /// state 0 gives "weiche2_1_0.bmp". If neither the file nor the resource yields an image,
        /// null is returned and no rotation or frame is applied.
        /// </summary>
        public static Image GetImage(MarkTypes markType, string identifier, RotateFlipType rotateFlipType, int switchState, int s88State)
        {
            string file = string.Format("{0}_{1}_{2}.bmp", identifier, switchState, s88State);

            Image image = null;

            // The images lie in GPObjectEx under the program data folder; without a file there the
            // embedded image of the same name is taken.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ControlGui", "GPObjectEx");
            // A file on disk is loaded fresh by Image.FromFile on every call, so the rotation and
            // frame below change only that copy.
            image = File.Exists(Path.Combine(folder, file)) ? Image.FromFile(Path.Combine(folder, file)) : ElbeVel.ResourceHelper.GetResourceImage(file);
            if (image != null)
            {
                // Image.RotateFlip changes the image in place; the unrotated case skips the call.
                if (rotateFlipType != RotateFlipType.RotateNoneFlipNone)
                {
                    image.RotateFlip(rotateFlipType);
                }

                // Sofern Markierung zutrifft, entsprechende Anmerkungen setzen
                if (markType == MarkTypes.Outer)
                {
                    using (Pen pen = new Pen(Color.Red))
                    {
                        using (Graphics g = Graphics.FromImage(image))
                        {
                            // DrawRectangle covers width + 1 pixels, so Width - 1 and Height - 1
                            // keep the red frame on the outermost pixel row and column.
                            g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);

                            g.Flush();
                        }
                    }
                }
            }

            return image;
        }

        public Image GetImage(MarkTypes markType)
        {
            // Draws with both states at 0.
            return GetImage(markType, Identifier, RotateFlip, 0, 0);
        }

        public Image GetImage()
        {
            return GetImage(MarkTypes.None);
        }

        public int Type { get; private set; }
        /// <summary>
        /// Number of switch states: 0 for plain track, 2 for "weiche2" and 3 for "weiche3".
        /// </summary>
        public int States { get; private set; }
        public int S88Contacts { get; private set; }
        public bool SupportBlocks { get; private set; }
        public string Identifier { get; private set; }
        public RotateFlipType RotateFlip { get; private set; }
        public GPObjectExConnections Connections { get; private set; }

        /// <summary>
        /// Directed ways in the unrotated orientation; each connection appears once for each
        /// direction, and State is the switch state in which the way applies.
        /// </summary>
        public List<GPObjectExWay> ListWays { get; private set; }

        public GPObjectExTypes(int type, int states, int s88Contacts, bool supportBlocks, GPObjectExConnections connections, List<GPObjectExWay> listWays, string identifier, RotateFlipType rotateFlip)
        {
            Type = type;
            States = states;
            S88Contacts = s88Contacts;
            SupportBlocks = supportBlocks;
            Connections = connections;
            ListWays = listWays;
            Identifier = identifier;
            RotateFlip = rotateFlip;
        }
    }
}
