using System;

// Timer
using System.Timers;


using ECoSControl;
using ECoSObj;

namespace ElbeVel
{
    /// <summary>
    /// An automation rule with up to 30 condition slots (ObjektWennID/ZustandWenn) and 30 action
    /// slots (ObjektDannID/ZustandDann/VerzoegerungDann), indexed in parallel; a slot's timer in
    /// m_SwitchTimer shares its index.
    /// </summary>
    public class Schaltbedingung : IDisposable
    {
        private CGControl m_ECoSControl;
        private string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private int[] m_ObjektWennID = new int[30];
        private int[] m_ZustandWenn = new int[30];
        private int[] m_ObjektDannID = new int[30];
        private int[] m_ZustandDann = new int[30];
        private uint[] m_VerzoegerungDann = new uint[30];

        public int[] ObjektWennID
        {
            get { return m_ObjektWennID; }
            set { m_ObjektWennID = value; }
        }

        public int[] ZustandWenn
        {
            get { return m_ZustandWenn; }
            set { m_ZustandWenn = value; }
        }

        public int[] ObjektDannID
        {
            get { return m_ObjektDannID; }
            set { m_ObjektDannID = value; }
        }

        public int[] ZustandDann
        {
            get { return m_ZustandDann; }
            set { m_ZustandDann = value; }
        }

        public uint[] VerzoegerungDann
        {
            get { return m_VerzoegerungDann; }
            set { m_VerzoegerungDann = value; }
        }

        private bool m_Aktiv;
        public bool Aktiv
        {
            get { return m_Aktiv; }
            set { m_Aktiv = value; }
        }

        private bool m_Oder;
        public bool Oder
        {
            get { return m_Oder; }
            set { m_Oder = value; }
        }

        private ECoSControlGui.Konfiguration m_Konfiguration;

        // Timer für die jeweiligen Schaltbefehle
        private System.Timers.Timer[] m_SwitchTimer = new System.Timers.Timer[30];

        public Schaltbedingung(ECoSControlGui.Konfiguration konfiguration, CGControl ecosControl, string name)
        {
            m_ECoSControl = ecosControl;
            m_Name = name;
            m_Konfiguration = konfiguration;
        }

        /// <summary>
        /// Copies exactly 30 entries from each array, so every argument array must hold at least 30
        /// elements or an IndexOutOfRangeException is thrown; shorter input is not padded.
        /// </summary>
        public Schaltbedingung(ECoSControlGui.Konfiguration konfiguration, CGControl ecosControl, string name, int[] objectWennID, int[] zustandWenn, 
            int[] objectDannID, int[] zustandDann, uint[] verzoegerungDann, bool aktiv, bool oder)
        {            
            m_ECoSControl = ecosControl;
            m_Name = name;
            m_Konfiguration = konfiguration;

            for (int i = 0; i < m_ObjektWennID.Length; i++)
            {
                m_ObjektWennID[i] = objectWennID[i];
            }

            for (int i = 0; i < m_ZustandWenn.Length; i++)
            {
                m_ZustandWenn[i] = zustandWenn[i];
            }

            for (int i = 0; i < m_ObjektDannID.Length; i++)
            {
                m_ObjektDannID[i] = objectDannID[i];
            }

            for (int i = 0; i < m_ZustandDann.Length; i++)
            {
                m_ZustandDann[i] = zustandDann[i];
            }

            for (int i = 0; i < m_VerzoegerungDann.Length; i++)
            {
                m_VerzoegerungDann[i] = verzoegerungDann[i];
            }

            m_Aktiv = aktiv;
            m_Oder = oder;
        }

        /// <summary>
        /// Überschreibt die ToString-Methode und gibt den Namen der Schaltbedingung zurück
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gibt eine Referenz auf ein Object (ECosSchalter, ECoSSchaltartikel, ECoSLok, ECoSS88) anhand seiner ID zurück. Sollte kein Objekt mit der entsprechenden ID vorhanden sein wird null zurückgegeben.
        /// </summary>
        /// <param name="ecosControl">Referenz auf ein Objekt vom Typ CGControl</param>
        /// <param name="id">ID des zu suchenden Objektes</param>
        /// <returns>object (ECosSchalter, ECoSSchaltartikel, ECoSLok, ECoSS88, null)</returns>
        public static object GetObjektByID(CGControl ecosControl, int id)
        {
            if (ecosControl == null)
                return null;

            if (ecosControl.ECoSSchaltartikelList != null)
            {
                foreach (ECoSSchaltartikel schaltartikel in ecosControl.ECoSSchaltartikelList)
                    if (schaltartikel.ID == id)
                        return schaltartikel;
            }

            if (ecosControl.ECoSSchalterList != null)
            {
                foreach (ECoSSchalter schalter in ecosControl.ECoSSchalterList)
                    if (schalter.ID == id)
                        return schalter;
            }

            if (ecosControl.ECoSS88List != null)
            {
                foreach (ECoSS88 s88 in ecosControl.ECoSS88List)
                    if (s88.ID == id)
                        return s88;
            }

            if (ecosControl.ECoSLokList != null)
            {
                foreach (ECoSLok lok in ecosControl.ECoSLokList)
                    if (lok.ID == id)
                        return lok;
            }

            return null;
        }

        /// <summary>
        /// Gibt die ID des Objektes des Schaltbedinung zurück.
        /// </summary>
        /// <param name="obj">Objekt, dessen ID zurückgegeben werden soll</param>
        /// <returns>ID des Objektes. Bei nicht unterstütztem Objekttyp wird -1 zurückgegeben</returns>
        public static int GetIDByObject(object obj)
        {
            if (obj == null)
                return -1;

            if (obj is ECoSSchaltartikel)
                return ((ECoSSchaltartikel)obj).ID;
            else if (obj is ECoSSchalter)
                return ((ECoSSchalter)obj).ID;
            else if (obj is ECoSS88)
                return ((ECoSS88)obj).ID;
            else if (obj is ECoSLok)
                return ((ECoSLok)obj).ID;

            return -1;
        }

        private CGControl CGControl
        {
            get { return m_ECoSControl; }
        }

        /// <summary>
        /// Prüft, ob der angegeben Zustand des angegebenen Objektes (Schaltartikel, Rückmelder, Schalter) gestellt ist
        /// </summary>
        /// <param name="id">ID des zu prüfenden Objekts</param>
        /// <param name="state">Zustand des zu prüfenden Objekts</param>
        /// <returns>Gibt true zurück, wenn das Objekt in dem angegeben Zustand ist</returns>
        private bool IsStateSet(int id, int state)
        {
            // Lists are searched in the order turnouts, S88, switches; the first object with the
            // ID decides, and an unknown ID yields false.
            if (CGControl.ECoSSchaltartikelList != null)
            {
                foreach (ECoSSchaltartikel schaltartikel in CGControl.ECoSSchaltartikelList)
                    if (schaltartikel.ID == id)
                    {
                        if (schaltartikel.State == state)
                            return true;
                        else
                            return false;
                    }
            }

            if (CGControl.ECoSS88List != null)
            {
                foreach (ECoSS88 s88 in CGControl.ECoSS88List)
                    if (s88.ID == id)
                    {
                        // Wenn state positiv ist, muss der state des zugehörigen Moduls (id) =1 sein
                        // Wenn state negativ ist, muss der state des zugehörigen Moduls (id) =0 sein
                        if ((state > 0) && (((s88.State >> (state - 1)) & 1) != 0) ||
                            (state < 0) && (((s88.State >> ((state*-1) - 1)) & 1) == 0))
                            return true;
                        else
                            return false;
                    }
            }

            if (CGControl.ECoSSchalterList != null)
            {
                foreach (ECoSSchalter schalter in CGControl.ECoSSchalterList)
                    if (schalter.ID == id)
                    {
                        if (schalter.State == state)
                            return true;
                        else
                            return false;
                    }
            }

            return false;
        }

        /// <summary>
        /// Prüft, ob der Zustand des übergebenen Objektes mit dem in dieser Schaltbedingung stimmen
        /// </summary>
        /// <param name="obj">Objekt, welches geprüft werden soll</param>
        /// <param name="state">geforderter Zustand des geprüften Objektes</param>
        /// <returns>Zustand erfüllt, ID wird zurueckgeliefert; kein Objekt: 0; ansonsten -1</returns>
        private int SchaltbedingungMatch(object obj, int state)
        {
            int iReturn = -1; // Standard: false

            if (obj != null)
            {
                if (obj is ECoSSchaltartikel)
                {
                    ECoSSchaltartikel schaltartikel = (ECoSSchaltartikel)obj;
                    if (IsStateSet(schaltartikel.ID, state))
                        iReturn = schaltartikel.ID;

                }
                else if (obj is ECoSS88)
                {
                    ECoSS88 s88 = (ECoSS88)obj;
                    if (IsStateSet(s88.ID, state))
                        iReturn = s88.ID;
                }
                else if (obj is ECoSSchalter)
                {
                    ECoSSchalter schalter = (ECoSSchalter)obj;
                    if (IsStateSet(schalter.ID, state))
                        iReturn = schalter.ID;
                }
            }
            else
                iReturn = 0;

            return iReturn;
        }

        /// <summary>
        /// Prüft, ob sich in einem S88-Modul ein bestimmter Zustand geändert hat
        /// </summary>
        /// <param name="state">Auf Zustand prüfen</param>
        /// <param name="stateOld">Alter Zustand des Moduls</param>
        /// <param name="stateNew">Neuer Zustand des Moduls</param>
        /// <returns>Gibt true zurück, wenn der Zustand state erreicht wurde, false wenn nicht</returns>
        private bool S88Changed(ECoSS88 s88, int state, int stateOld, int stateNew)
        {
            // Same bit rule as IsStateSet, applied to the old and new module values so only a
            // transition into the required state counts.
            bool oldState =
                        (state > 0) && (((stateOld >> (state - 1)) & 1) != 0) ||
                        (state < 0) && (((stateOld >> ((state * -1) - 1)) & 1) == 0);

            bool newState =
                 (state > 0) && (((stateNew >> (state - 1)) & 1) != 0) ||
                 (state < 0) && (((stateNew >> ((state * -1) - 1)) & 1) == 0);

            // A rising edge only: a contact that was already in the required state before the
            // change does not trigger again.
            return (!oldState && newState); // nur bei einer Flanke true zurück geben
        }

        /// <summary>
        /// Called on every reported state change of object id. Always returns true once past the
        /// early exits, whether or not actions ran, so the result does not tell whether the rule
        /// fired.
        /// </summary>
        public bool Check(int id, int stateOld, int stateNew)
        {
            if (!Aktiv)
                return false; // Schaltbedingung ist nicht aktiv

            bool ok = true;
            // Without a change there can be no edge, so nothing is evaluated.
            if (stateOld == stateNew)
                return false; // keine Änderung

            object obj = GetObjektByID(CGControl, id);

            object[] objWenn = new object[30];
            for (int i = 0; i < 30; i++)
            {
                // Empty slots are expected to hold IDs that resolve to null; those become iMatch
                // 0.
                objWenn[i] = GetObjektByID(CGControl, ObjektWennID[i]);
            }

            // Prüfen, ob eine S88-Flanke vorhanden ist
            bool[] arS88Flanke = new bool[objWenn.Length];
            for (int i = 0; i < objWenn.Length; i++)
            {
                arS88Flanke[i] = false;
                // Only conditions on the very module that changed can produce an edge; other S88
                // conditions are checked by current state only.
                if ((objWenn[i] != null) && (objWenn[i] is ECoSS88) && (((ECoSS88)objWenn[i]).ID == id))
                {
                    arS88Flanke[i] = S88Changed((ECoSS88)objWenn[i],ZustandWenn[i], stateOld, stateNew);
                }
            }

            int[] iMatch = new int[objWenn.Length];

            for (int i = 0; i < objWenn.Length; i++)
            {
                iMatch[i] = SchaltbedingungMatch(objWenn[i], ZustandWenn[i]);
            }

            // Schaltbedingung prüfen
            bool match = false;

            // Entscheidung, welche Verknüpfung verwendet werden soll
            if (Oder)
            {
                // nur eine Bedingung muss zutreffen

                // Ermittlung, ob eine Bedingung passt
                bool contains = false;
                for (int i = 0; i < objWenn.Length; i++)
                {
                    // With OR, only a condition on the changed object counts; other conditions
                    // that are already met do not fire the rule. Because an empty slot gives 0, an
                    // id of 0 would also match here.
                    if (iMatch[i] != -1 && iMatch[i] == id)
                        contains = true; // Bedingungen vorhanden, die mit der Änderung übereinstimmt
                }
                if (contains)
                    match = true;
               
            }
            else
            {
                // alle Bedingungen müssen zutreffen; davon muss mindestens eine von der erkannten Änderung kommen;
                // der Restliche Teil wird ohne Flankenerkennung auf Übereinstimmung mit den gesetzten Zuständen geprüft

                // Prüfung, ob alle Werte bekannt sind
                match = true;
                // With AND, every slot must be satisfied or empty; one unmet condition rejects the
                // rule.
                for (int i = 0; i < objWenn.Length; i++)
                {
                    if (iMatch[i] == -1)
                    {
                        match = false;
                        break;
                    }
                }
                
                // Prüfung, ob Änderung von Änderung von ID zugelassen ist
                if (match)
                {
                    match = false;
                    // At least one satisfied condition must belong to the changed object, so the
                    // rule fires on the change that completes it and not on unrelated changes.
                    for (int i = 0; i < objWenn.Length; i++)
                    {
                        if (iMatch[i] == id)
                        {
                            match = true;
                            break;
                        }
                    }
                }
            }

            // Wenn eine Verknüpfung mit einer S88-Flanke vorhanden ist, muss ein S88-Flanke vorhanden sein
            if (match && (obj is ECoSS88))
            {
                bool bS88match=false;
                for (int i = 0; i < arS88Flanke.Length; i++)
                {
                    if (arS88Flanke[i])
                        bS88match = true;
                }
                // Wenn die Änderung nicht von einer S88-Flanke stammt, gilt die Schaltbedingung nicht als wahr
                if (!bS88match)
                    match = false;
            }
            
            // Schaltbefehle ausführen
            if (match)
            {
                for (int i = 0; i < ObjektDannID.Length; i++)
                {
                    // -1 in either the object or the state marks an unused action slot.
                    if ((ObjektDannID[i] != -1) && (ZustandDann[i] != -1))
                    {
                        // Keine Verzögerung
                        if (VerzoegerungDann[i] == 0)
                        {
                            // Ausführen
                            Execute(ObjektDannID[i], ZustandDann[i]);
                        }
                        else
                        {
                            // Timer starten
                            StartTimer(i);
                        }
                    }
                }
            }

            return ok;
        }

        /// <summary>
        /// Always returns true, including when the object is not found or the state code is not
        /// handled.
        /// </summary>
        private bool Execute(int objectDann, int zustandDann)
        {
            object objDann = GetObjektByID(CGControl, objectDann);
            if (objDann != null)
            {
                // Schaltartikel stellen
                if (objDann is ECoSSchaltartikel)
                {
                    ECoSSchaltartikel schaltartikel = (ECoSSchaltartikel)objDann;
                    // Only writes when the state differs, so an already set turnout or switch is
                    // not switched again.
                    if (schaltartikel.State != zustandDann)
                    {
                        schaltartikel.State = zustandDann;
                    }
                }
                // Schalter stellen
                else if (objDann is ECoSSchalter)
                {
                    ECoSSchalter schalter = (ECoSSchalter)objDann;
                    if (schalter.State != zustandDann)
                    {
                        schalter.State = zustandDann;
                    }
                }
                // Lok stellen
                else if (objDann is ECoSLok)
                {
                    ECoSLok lok = (ECoSLok)objDann;
                    // Locomotive codes: 0 stop, 1/2 one speed step up/down, 3/4 forward/backward,
                    // 5..130 absolute speed (code - 5), above 130 a function command. Codes 0-4
                    // return here and never reach the code below.
                    switch (zustandDann)
                    {
                        case 0: // Stopp
                            lok.Stop();
                            return true;
                        case 1: // Fahrstufe erhöhen
                            lok.Speed = lok.Speed + 1;
                            return true;
                        case 2: // Fahrstufe verringern
                            lok.Speed = lok.Speed - 1;
                            return true;
                        case 3: // Vorwärts
                            if (lok.DirectionBackwards)
                            {
                                lok.DirectionBackwards = false;
                                // With "RichtungswechselStoppt" set (default false), a real
                                // direction change also sets speed 0; no change happens if the
                                // locomotive already runs that way.
                                if (m_Konfiguration.GetValueBoolean("RichtungswechselStoppt", false))
                                    lok.Speed = 0;
                            }
                            return true;
                        case 4: // Rückwärts
                            if (!lok.DirectionBackwards)
                            {
                                lok.DirectionBackwards = true;
                                if (m_Konfiguration.GetValueBoolean("RichtungswechselStoppt", false))
                                    lok.Speed = 0;
                            }
                            return true;
                    }
                    
                    // Funktion stellen
                    if (zustandDann > 130)
                    {
                        // Function codes start at 132 and come in pairs: even offset switches the
                        // function on, odd off. Example: 137 gives offset 5, function 2, remainder
                        // 1, so F2 off; 136 gives F2 on. Code 131 gives offset -1, and DivRem
                        // gives function 0 with remainder -1, so F0 off.
                        int setZustandWert = zustandDann - 132;
                        int fktZustand;
                        int fkt = Math.DivRem(setZustandWert, 2, out fktZustand);
                        // The function is only set if it exists and has a nonzero symbol.
                        if (lok.Functions.Length > fkt && lok.Functions[fkt].Symbol != 0)
                        {
                            lok.Functions[fkt].Setting = (fktZustand == 0);
                        }
                    }
                    else if (zustandDann > 4) // ansonsten Geschwindigkeit einstellen
                    {
                        // Example: code 25 sets speed 20.
                        int speed = zustandDann - 5;
                        lok.Speed = speed;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Startet den Timer für den Schaltbefehl dessen Index übergeben wird.
        /// Der Timer soll die in diesem Index angegebene Zeit warten, um danach den Schaltbefehl dieses Index auszuführen.
        /// Der Timer kann immer nur einmal existieren, bei einem erneuten Starten wird der laufende Timer angehalten und neu gestartet.
        /// </summary>
        /// <param name="id">Der Index des Schaltbefehls</param>
        /// <returns>true wenn Start problemlos verlief</returns>
        private bool StartTimer(int id)
        {
            // A timer exists per action slot and is reused; stopping it first makes the new
            // interval count from now.
            if (m_SwitchTimer[id] != null)
            {
                // Wenn ein Timer zur Id bereits läuft, diesen erst beenden.
                this.StopTimer(id);
            }
            else
            {
                m_SwitchTimer[id] = new System.Timers.Timer();
                m_SwitchTimer[id].Elapsed += new ElapsedEventHandler(m_SwitchTimer_Elapsed);
            }

            // Interval is in milliseconds; System.Timers.Timer rejects 0, but slots with delay 0
            // never come here because Check executes them directly. The timer auto-resets, so the
            // Elapsed handler must stop it to run the action once.
            m_SwitchTimer[id].Interval = m_VerzoegerungDann[id];
            m_SwitchTimer[id].Enabled = true;
            
            return true;
        }

        /// <summary>
        /// Stoppt den Timer für den Schaltbefehl dessen Index übergeben wird.
        /// </summary>
        /// <param name="id">Der Index/die ID des Timers, der gestoppt werden soll</param>
        /// <returns>true wenn der Timer erfolgreich beendet wurde</returns>
        private bool StopTimer(int id)
        {
            if (m_SwitchTimer[id] != null)
            {
                m_SwitchTimer[id].Enabled = false;
            }

            return true;
        }

        /// <summary>
        /// Wenn ein Timer ausgelöst wird, soll der entsprechende Schaltbefehl ausgeführt werden
        /// </summary>
        private void m_SwitchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Feststellen, welcher Timer ausgelöst wurde
            int i = 0;
            // The slot index is found by comparing the sender with each timer, since the single
            // handler serves all 30 timers.
            foreach (System.Timers.Timer timer in m_SwitchTimer)
            {
                if (timer == sender)
                    break; // der ausgelöste Timer ist gefunden
                i++;
            }

            // Stop first so the auto-resetting timer does not repeat the action. This runs on a
            // thread-pool thread, not the UI thread.
            this.StopTimer(i);
            this.Execute(this.ObjektDannID[i], this.ZustandDann[i]);
        }

        /// <summary>
        /// Beendet alle Timer und gibt alle Ressourcen frei
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing with a new delegate instance works because delegates compare by target
            // and method.
            for (int i = 0; i < m_SwitchTimer.Length; i++)
            {
                StopTimer(i);
                if (m_SwitchTimer[i] != null)
                {
                    m_SwitchTimer[i].Elapsed -= new ElapsedEventHandler(m_SwitchTimer_Elapsed);
                    m_SwitchTimer[i].Dispose();
                }
            }
        }
    }
}
