/*
 * Plain data holders for a server's objects, with no logic or validation of their own. CGServerObj
 * groups three arrays: Lok entries, Schaltartikel entries and S88 modules. Each Lok carries an
 * untyped ArrayList of functions. Every property reads or writes its backing field directly.
 * Arrays and the list are handed out by reference, so changes made through a getter show up in the
 * holding object.
 */
using System;

namespace CGServer
{
    public class CGServerObj
    {
        /// <summary>
        /// Each array starts null until its setter runs. Nothing checks the length or null
        /// elements.
        /// </summary>
        private Lok[] m_Lok;
        private Schaltartikel[] m_Schaltartikel;
        private S88[] m_S88;

        public Lok[] Lok
        {
            get { return m_Lok; }
            set { m_Lok = value;}
        }
        public Schaltartikel[] Schaltartikel
        {
            get { return m_Schaltartikel; }
            set { m_Schaltartikel = value; }
        }
        public S88[] S88
        {
            get { return m_S88; }
            set { m_S88 = value; }
        }
    }
    public class LokFunction
    {
        /// <summary>
        /// ID, Setting, Symbol and Type are stored exactly as given. No range and no set of allowed
        /// Type strings is enforced.
        /// </summary>
        private int m_ID;
        private bool m_Setting;
        private int m_Symbol;
        private string m_Type;


        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public bool Setting
        {
            get { return m_Setting; }
            set { m_Setting = value; }
        }
        public int Symbol
        {
            get { return m_Symbol; }
            set { m_Symbol = value; }
        }
        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
    }
    public class Lok
    {
        private int m_Address;
        private string m_Description;
        private bool m_Backwards;
        private int m_ID;
        private string m_Protocol;
        /// <summary>
        /// Speed, SpeedStep and SpeedStepMax are independent fields. Nothing keeps Speed or
        /// SpeedStep within SpeedStepMax or above zero, so callers must enforce any bound.
        /// </summary>
        private int m_Speed;
        private int m_SpeedStep;
        private int m_SpeedStepMax;
        /// <summary>
        /// The untyped ArrayList accepts any object, so reading an element needs a cast, and a
        /// wrong type fails only at that cast. It stays null until assigned.
        /// </summary>
        private System.Collections.ArrayList m_Functions;

        public int Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value;}
        }
        public bool Backwards
        {
            get { return m_Backwards; }
            set { m_Backwards = value; }
        }
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Protocol
        {
            get { return m_Protocol; }
            set { m_Protocol = value; }
        }
        
        public int Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }
        public int SpeedStep
        {
            get { return m_SpeedStep; }
            set { m_SpeedStep = value; }
        }
        public int SpeedStepMax
        {
            get { return m_SpeedStepMax; }
            set { m_SpeedStepMax = value; }
        }
        /// <summary>
        /// The getter returns the list itself, so Add or Remove through it edits this Lok's
        /// functions directly.
        /// </summary>
        public System.Collections.ArrayList Functions
        {
            get { return m_Functions; }
            set { m_Functions = value; }
        }
    }
    public class Schaltartikel
    {
        private int m_Address;
        /// <summary>
        /// AddressExt is a free string kept beside the integer Address. The two are neither
        /// synchronized nor checked against each other.
        /// </summary>
        private string m_AddressExt;
        private int m_Duration;
        private int m_ID;
        private string m_Mode;
        private string m_Name1;
        private string m_Name2;
        private string m_Name3;
        private string m_Protocol;
        /// <summary>
        /// State, like Duration and Symbol, is a plain int with no range check.
        /// </summary>
        private int m_State;
        private int m_Symbol;
        
        public int Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }
        public string AddressExt
        {
            get { return m_AddressExt; }
            set { m_AddressExt = value; }
        }
        public int Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }
        public string Name1
        {
            get { return m_Name1; }
            set { m_Name1 = value; }
        }
        public string Name2
        {
            get { return m_Name2; }
            set { m_Name2 = value; }
        }
        public string Name3
        {
            get { return m_Name3; }
            set { m_Name3 = value; }
        }
        public string Protocol
        {
            get { return m_Protocol; }
            set { m_Protocol = value; }
        }
        public int State
        {
            get { return m_State; }
            set { m_State = value; }
        }
        public int Symbol
        {
            get { return m_Symbol; }
            set { m_Symbol = value; }
        }
    }
    /// <summary>
    /// S88 feedback module; Ports is the number of contacts, the state is not kept here.
    /// </summary>
    public class S88
    {
        private string m_Description;
        private int m_ID;
        /// <summary>
        /// Ports is not validated, so zero or negative counts are stored as given.
        /// </summary>
        private int m_Ports;

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public int Ports
        {
            get { return m_Ports; }
            set { m_Ports = value; }
        }
    }
}
