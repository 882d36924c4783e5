/*
 * Persists a list of track-plan object controls to an INI file and rebuilds them from it. Save
 * writes an object count under section "Objekte", key "Anzahl". It then writes one section
 * "Objekt_N" per control with its type, position, block, two S88 links, a Schaltartikel id, a
 * Schalter id and four state-matrix values, and writes -1 for any absent link. Load reads the same
 * keys back, builds each object and resolves the stored ids against the lists held by the given
 * CGControl. Both methods log any exception through the logger; Save then reports false and Load
 * returns null.
 */
using System;
using System.Collections.Generic;
using ECoSControl;
using ECoSObj;
using Ralranor.Log;
using Ralranor.Io;

namespace ControlGui
{
    public static class GPExHelper
    {
        /// <summary>
        /// Returns true only if every key was set and iniReader.Save ran without throwing. If an
        /// exception occurs midway, Save is never reached. N in "Objekt_N" is the position in the
        /// list, so a reload keeps the same order.
        /// </summary>
        public static bool Save(ILogger logger, string filename, List<GPObjectExControl> gpObjectExList)
        {
            bool success = true;
            try
            {
                IniReader iniReader = new IniReader(filename, false);
                iniReader.SetKey("Objekte", "Anzahl", gpObjectExList.Count.ToString());

                int index = 0;
                foreach (GPObjectExControl con in gpObjectExList)
                {
                    // The type is stored as Type.Type.ToString(); Load parses it back as an int
                    // and passes it to GPObjectExTypes.FromType, so the round trip depends on that
                    // value being integer text.
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "Type", con.GPObject.Type.Type.ToString());
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "Left", con.GPObject.Left.ToString());
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "Top", con.GPObject.Top.ToString());
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "Block", con.GPObject.Block.ToString());
                    // A missing link is stored as id -1 with port 0. Load treats -1 as "no link"
                    // and skips the lookup.
                    if (con.GPObject.S88_A != null)
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_A", con.GPObject.S88_A.S88.ID.ToString());
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_A_Port", con.GPObject.S88_A.Port.ToString());
                    }
                    else
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_A", "-1");
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_A_Port", "0");
                    }
                    if (con.GPObject.S88_B != null)
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_B", con.GPObject.S88_B.S88.ID.ToString());
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_B_Port", con.GPObject.S88_B.Port.ToString());
                    }
                    else
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_B", "-1");
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "S88_B_Port", "0");
                    }
                    if (con.GPObject.Schaltartikel != null)
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "Schaltartikel", con.GPObject.Schaltartikel.ID.ToString());
                    }
                    else
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "Schaltartikel", "-1");
                    }
                    if (con.GPObject.Schalter != null)
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "Schalter", con.GPObject.Schalter.ID.ToString());
                    }
                    else
                    {
                        iniReader.SetKey(string.Format("Objekt_{0}", index), "Schalter", "-1");
                    }
                    // StateMatrix must hold at least four entries; a shorter array throws, and the
                    // catch turns that into a false result.
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "StateMatrix0", con.StateMatrix[0].ToString());
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "StateMatrix1", con.StateMatrix[1].ToString());
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "StateMatrix2", con.StateMatrix[2].ToString());
                    iniReader.SetKey(string.Format("Objekt_{0}", index), "StateMatrix3", con.StateMatrix[3].ToString());

                    ++index;
                }
                iniReader.Save();
            }
            catch (Exception e)
            {
                logger.AddException(LogLevel.Error, e);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Returns the rebuilt list, or null if the count or any field fails to parse or an
        /// exception is thrown, so a partly filled list is never returned. Example: with Anzahl=2
        /// and a non-numeric Left in Objekt_1, Objekt_0 is built, the parse for Objekt_1 fails, the
        /// loop breaks and null comes back.
        /// </summary>
        public static List<GPObjectExControl> Load(ILogger logger, CGControl cgControl, string filename)
        {
            bool success = true;
            List<GPObjectExControl> gpObjectExList = null;

            try
            {
                IniReader iniReader = new IniReader(filename, false);
                gpObjectExList = new List<GPObjectExControl>();
                int anzahl = 0;
                // A non-numeric count makes TryParse set anzahl to 0 and success to false, so the
                // loop is skipped and null is returned.
                success = success && int.TryParse(iniReader.GetKey("Objekte", "Anzahl", "0"), out anzahl);
                for (int i = 0; i < anzahl; ++i)
                {
                    int type = 0, left = 0, top = 0, block = 0, s88_A_Id = 0, s88_A_Port = 0, s88_B_Id = 0, s88_B_Port = 0, schaltartikel = 0, schalter = 0, stateMatrix0 = 0, stateMatrix1 = 0, stateMatrix2 = 0, stateMatrix3 = 0;
                    // Because of the && chain, once one parse fails the remaining TryParse calls
                    // for this object are skipped and their variables keep their initial 0.
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "Type", "0"), out type);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "Left", "0"), out left);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "Top", "0"), out top);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "Block", "0"), out block);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "S88_A", "-1"), out s88_A_Id);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "S88_A_Port", "0"), out s88_A_Port);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "S88_B", "-1"), out s88_B_Id);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "S88_B_Port", "0"), out s88_B_Port);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "Schaltartikel", "-1"), out schaltartikel);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "Schalter", "-1"), out schalter);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "StateMatrix0", "0"), out stateMatrix0);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "StateMatrix1", "0"), out stateMatrix1);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "StateMatrix2", "0"), out stateMatrix2);
                    success = success && int.TryParse(iniReader.GetKey(string.Format("Objekt_{0}", i), "StateMatrix3", "0"), out stateMatrix3);

                    if (!success)
                        break;

                    // Block passes through the GPObjectEx constructor, which forces it to 0 for
                    // types without block support.
                    GPObjectEx gpObject = new GPObjectEx(GPObjectExTypes.FromType(type), left, top, block);
                    GPObjectExControl gpCon = new GPObjectExControl(gpObject, new int[] { stateMatrix0, stateMatrix1, stateMatrix2, stateMatrix3 });
                    // Ids are resolved by linear search, taking the first entry with a matching
                    // ID. An id with no match leaves the link unset without any error, so
                    // references to objects no longer in the CGControl lists are dropped silently.
                    if (s88_A_Id != -1)
                    {
                        foreach (ECoSS88 s88 in cgControl.ECoSS88List)
                        {
                            if (s88.ID == s88_A_Id)
                            {
                                gpCon.GPObject.S88_A = new S88Connection(s88, s88_A_Port);
                                break;
                            }
                        }
                    }
                    if (s88_B_Id != -1)
                    {
                        foreach (ECoSS88 s88 in cgControl.ECoSS88List)
                        {
                            if (s88.ID == s88_B_Id)
                            {
                                gpCon.GPObject.S88_B = new S88Connection(s88, s88_B_Port);
                                break;
                            }
                        }
                    }

                    // Schaltartikel and Schalter use the same -1 sentinel and the same first-match
                    // lookup as the S88 links.
                    if (schaltartikel != -1)
                    {
                        foreach (ECoSSchaltartikel schaltartikelObj in cgControl.ECoSSchaltartikelList)
                        {
                            if (schaltartikelObj.ID == schaltartikel)
                            {
                                gpCon.GPObject.Schaltartikel = schaltartikelObj;
                                break;
                            }
                        }
                    }
                    if (schalter != -1)
                    {
                        foreach (ECoSSchalter schalterObj in cgControl.ECoSSchalterList)
                        {
                            if (schalterObj.ID == schalter)
                            {
                                gpCon.GPObject.Schalter = schalterObj;
                                break;
                            }
                        }
                    }

                    gpObjectExList.Add(gpCon);
                }
            }
            catch (Exception e)
            {
                logger.AddException(LogLevel.Error, e);
                success = false;
            }

            if (!success)
                return null;

            return gpObjectExList;
        }
    }
}
