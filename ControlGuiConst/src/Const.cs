/*
 * Holds fixed German about-box text lines and exposes them through one static property.
 */
using System;

namespace ControlGuiConst
{
    public class Const
    {
        static readonly string[] m_AboutText = new string[]
        {
            "Sie benutzen eine Vorab-Version.",
            "Jegliche Haftung für Fehlfunktionen wird hiermit ausgeschlossen.",
            "",
            "Copyright 2007 Max Mustermann"
        };
       

        public Const()
        {
        }


        public static string[] AboutText
        {
            get { return m_AboutText; }
        }
    }
}
