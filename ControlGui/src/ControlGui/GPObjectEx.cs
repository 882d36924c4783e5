/*
 * Models one placed track-plan object: its catalog type, position, an optional block number, up to
 * two S88 connections (each pairing an ECoSS88 with a port), and an optional Schaltartikel and
 * Schalter. Routing and drawing are taken from the type, with its rotation/flip applied.
 */
using System;
using System.Drawing;
using ECoSObj;

namespace ControlGui
{
    public class GPObjectEx
    {
        #region Felder und Eigenschaften
        private int m_Block;

        public GPObjectExTypes Type { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Block
        {
            get { return m_Block; }
            set
            {
                // A new block is accepted only if the type supports blocks and the value differs;
                // otherwise the assignment is silently ignored.
                if (Type.SupportBlocks && Block != value)
                {
                    m_Block = value;
                }
            }
        }
        public S88Connection S88_A { get; set; }
        public S88Connection S88_B { get; set; }
        public ECoSSchaltartikel Schaltartikel { get; set; }
        public ECoSSchalter Schalter { get; set; }
        #endregion

        #region Funktionen
        /// <summary>
        /// Ways 1 to 3 return Connection1 to Connection3 of the type's connections after its
        /// rotation/flip is applied. Any other value, such as 0 or 4, yields Connection4.
        /// </summary>
        public int WayOption(int way)
        {
            if (Type == null)
                return -1;
            if (way == 1)
                return Type.Connections.RotateFlipConnections(Type.RotateFlip).Connection1;
            else if (way == 2)
                return Type.Connections.RotateFlipConnections(Type.RotateFlip).Connection2;
            else if (way == 3)
                return Type.Connections.RotateFlipConnections(Type.RotateFlip).Connection3;
            else
                return Type.Connections.RotateFlipConnections(Type.RotateFlip).Connection4;
        }

        public Image GetImage(MarkTypes markType, int switchState, int s88State)
        {
            return GPObjectExTypes.GetImage(markType, Type.Identifier, Type.RotateFlip, switchState, s88State);
        }
        #endregion

        #region Konstruktoren
        public GPObjectEx(GPObjectExTypes type, int left, int top, int block)
        {
            Type = type;
            Left = left;
            Top = top;
            // Type must be assigned before this line because the Block setter reads
            // Type.SupportBlocks.
            Block = Type.SupportBlocks ? block : 0;
        }
        #endregion
    }

    public class S88Connection
    {
        public ECoSS88 S88 { get; private set; }
        public int Port { get; private set; }

        public S88Connection(ECoSS88 s88, int port)
        {
            S88 = s88;
            Port = port;
        }
    }
}
