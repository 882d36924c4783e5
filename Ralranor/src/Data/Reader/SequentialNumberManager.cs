using System;
using System.IO;
//
using Ralranor.Io;

namespace Ralranor.Data.Reader
{
    /// <summary>
    /// Manages a sequential number using a 'mirrored' persistent storage.
    /// </summary>
    public class SequentialNumberManager : ISequentialNumberManager
    {
        #region Private member
        private string m_Path1;
        private string m_Path2;
        private string m_Filename;
        private long m_MinimumSequence;
        private long m_MaximumSequence;
        private bool m_AutomaticIncrease;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new sequential number manager with two paths.
        /// </summary>
        /// <param name="path1">First path.</param>
        /// <param name="path2">Second path.</param>
        /// <param name="fileName">Filename for settings.</param>
        /// <param name="automaticIncrease">True only if the sequence number should be incremented automatically by every call of 'get'.</param>
        public SequentialNumberManager(
            string path1,
            string path2,
            string fileName,
            bool automaticIncrease
            )
            : this(
            path1,
            path2,
            null,
            fileName,
            automaticIncrease
            )
        { }

        /// <summary>
        /// Constructs a new sequential number manager with two paths.
        /// </summary>
        /// <param name="path1">First path.</param>
        /// <param name="path2">Second path.</param>
        /// <param name="deviceIdIntern">Device id that is used for the sequence number preset file.</param>
        /// <param name="fileName">Filename for sequence numbers.</param>
        /// <param name="automaticIncrease">True only if the sequence number should be incremented automatically by every call of 'get'.</param>
        public SequentialNumberManager(
            string path1, 
            string path2, 
            string deviceIdIntern,
            string fileName,
            bool automaticIncrease
            )
        {
            // The first path is required and must already exist. The second path is optional: null
            // or empty turns mirroring off, but if a value is given it must exist.
            if (path1 == null || path1.Length < 1) throw new ArgumentException("Ungültiger erster Pfad", "path1");
            if (Directory.Exists(path1) == false) throw new ArgumentException("Erster Pfad nicht vorhanden", "path1");
            if (path2 != null && path2.Length > 0 && Directory.Exists(path2) == false) throw new ArgumentException("Zweiter Pfad nicht vorhanden", "path2");
            if (fileName == null) throw new ArgumentException("Ungültiger Dateiname", "fileName");

            // Example: fileName "seq" with device id " 7" gives "seq.007". The id is trimmed and
            // padded to at least three digits, while longer ids are kept as they are.
            if (deviceIdIntern != null && deviceIdIntern.Length > 0)
                m_Filename = String.Format("{0}.{1}", fileName, deviceIdIntern.Trim().PadLeft(3, '0'));
            else
                m_Filename = fileName;

            m_Path1 = path1;
            m_Path2 = path2;
            m_AutomaticIncrease = automaticIncrease;
            m_MinimumSequence = 1;
            // A size of 0 means no digit limit, so the maximum becomes long.MaxValue.
            SetCounterSize(0);
        }

        /// <summary>
        /// Constructs a new sequential number manager with two paths.
        /// </summary>
        /// <param name="path1">First path.</param>
        /// <param name="path2">Second path.</param>
        /// <param name="pnrId">Pnr id.</param>
        /// <param name="mandantId">Mandant id.</param>
        /// <param name="fileName">Filename for sequence numbers.</param>
        /// <param name="automaticIncrease">Specifies whether the counter is increased automatically after every get or whether one has to increase it manually.</param>
        /// <remarks>
        /// The name of the file which stores the preset for a sequential number is calculated with this formula:
        /// 
        /// fileName + "." + pnrId + "." + mandantId
        /// </remarks>
        public SequentialNumberManager(
            string path1,
            string path2,
            int pnrId,
            int mandantId,
            string fileName,
            bool automaticIncrease
            )
        {
            if (path1 == null || path1.Length < 1) throw new ArgumentException("Ungültiger erster Pfad", "path1");
            if (Directory.Exists(path1) == false) throw new ArgumentException("Erster Pfad nicht vorhanden", "path1");
            if (path2 != null && path2.Length > 0 && Directory.Exists(path2) == false) throw new ArgumentException("Zweiter Pfad nicht vorhanden", "path2");
            if (fileName == null) throw new ArgumentException("Ungültiger Dateiname", "fileName");
            if (pnrId < 0) throw new ArgumentException("Ungültiger Pnr-Id", "pnrId");
            if (mandantId < 0) throw new ArgumentException("Ungültiger Mandant-Id", "mandantId");

            m_Path1 = path1;
            m_Path2 = path2;
            // Example: fileName "seq", pnrId 12 and mandantId 3 give "seq.12.3". Neither id is
            // padded.
            m_Filename = String.Format("{0}.{1}.{2}", fileName, pnrId, mandantId);
            m_AutomaticIncrease = automaticIncrease;
            m_MinimumSequence = 1;
            SetCounterSize(0);
        }
        #endregion

        #region Private methods
        private string FirstFullFilename
        {
            get { return Path.Combine(m_Path1, m_Filename); }
        }

        private string SecondFullFilename
        {
            get
            {
                // A null or empty path2 turns mirroring off, so no second file name is built.
                if (m_Path2 != null && m_Path2.Length > 0)
                    return Path.Combine(m_Path2, m_Filename);
                else
                    return null;
            }
        }

        /// <summary>
        /// Property to get and set the last sequence number.
        /// </summary>
        private long LastSequence
        {
            // Each access reads the file again; nothing is cached. Get and Increase read it
            // several times per call.
            get { return LoadLastSequence(); }
            set { SaveLastSequence(value); }
        }
        #endregion

        #region ISequentialNumberManager implementation
        /// <summary>
        /// Gets or sets the minimum sequence number.
        /// </summary>
        /// <remarks>
        /// When the maximum sequence number is reached it will start up again with the minimum sequence number.
        /// </remarks>
        public long MinimumSequence
        {
            get { return m_MinimumSequence; }
            set { m_MinimumSequence = value; }
        }

        /// <summary>
        /// Gets or sets the maximum sequence number.
        /// </summary>
        /// <remarks>
        /// When the maximum sequence number is reached it will start up again with the minimum sequence number.
        /// </remarks>
        public long MaximumSequence
        {
            get { return m_MaximumSequence; }
            set { m_MaximumSequence = value; }
        }

        /// <summary>
        /// Gets a boolean value which determines whether a sequence number is incremented automatically.
        /// </summary>
        public bool AutoIncrement
        {
            get { return m_AutomaticIncrease; }
        }

        /// <summary>
        /// Gets the counter size (length of a sequential number).
        /// </summary>
        public int CounterSize
        {
            // Counts the digits of the maximum. Example: a maximum of 999 gives 3, and
            // long.MaxValue gives 19.
            get { return m_MaximumSequence.ToString().Length; }
        }

        /// <summary>
        /// Loads the last sequence number.
        /// </summary>
        /// <returns>
        /// The last sequence number.
        /// </returns>
        private long LoadLastSequence()
        {
            try
            {
                // Try to load from first destination
                long sequence1;
                // The first file is mandatory; if it cannot be read the whole load fails. The
                // second file can only raise the value, never lower it, so the higher of the two
                // mirrored values wins.
                if (LoadLastSequence(FirstFullFilename, out sequence1) == false)
                    throw new Exception();

                // Check if second destination should be used as well
                long sequence2;
                if (m_Path2 != null && LoadLastSequence(SecondFullFilename, out sequence2) == true)
                {	// Evaluate sequences
                    if (sequence2 > -1 && sequence2 > sequence1)
                        return sequence2;
                }

                return sequence1;
            }
            catch (Exception ex)
            {
                throw new Exception("Fehler beim Laden der letzten Nummer", ex);
            }
        }

        /// <summary>
        /// Helper method wich loads a sequence number from a file. 
        /// </summary>
        /// <param name="path">Path to file.</param>
        /// <param name="Sequence">Out parameter containing loaded sequence number.</param>
        /// <returns>True if loading of sequence number succeeds otherwise false.</returns>
        /// <remarks>If methdos returns false, Sequence is always -1.</remarks>
        private static bool LoadLastSequence(string path, out long Sequence)
        {
            // Initialize returner
            Sequence = -1;

            // Try to load from file
            try
            {
                // Any failure, such as a missing file, an empty first line or a value that is not
                // a number, results in false with Sequence set to -1, and no exception is raised.
                using (StreamReader file = Ralranor.Io.FileEx.OpenText(path))
                {
                    // Read and parse value
                    Sequence = long.Parse(file.ReadLine());
                    // Report success.
                    return true;
                }
            }
            catch
            {
                // Report failure
                return false;
            }
        }

        /// <summary>
        /// Helper method to store a sequence number to a file.
        /// </summary>
        /// <param name="sequence">Sequence number to store.</param>
        /// <param name="path">Path to file.</param>
        private static void SaveLastSequence(long sequence, string path)
        {
            // Store last sequence in file
            try
            {
                // Overwrites the whole file each time, with the number alone on the first line.
                using (StreamWriter file = Ralranor.Io.FileEx.CreateText(path))
                {
                    file.WriteLine(sequence.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Fehler beim Speichern der letzten Nummer", ex);
            }
        }

        /// <summary>
        /// Saves the last sequence to the first and, if set, the second file.
        /// </summary>
        /// <param name="sequence">Sequence to store.</param>
        private void SaveLastSequence(long sequence)
        {
            // First file
            SaveLastSequence(sequence, FirstFullFilename);

            // Second file
            if (SecondFullFilename != null && SecondFullFilename.Length > 0)
                SaveLastSequence(sequence, SecondFullFilename);
        }
        #endregion

        /// <summary>
        /// Determines if the current sequential number manager is initialized.
        /// </summary>
        /// <returns>
        /// True only if the manager is initialized.
        /// </returns>
        public bool IsInitialized()
        {
            // Checks whether the files are present and repairs the mirror in passing. Only the
            // first file is used as the source of truth, except when it is unreadable or missing.
            // Afterwards the next number must lie within the minimum and maximum range.
            long sequence1;
            long sequence2;
            long currentSequence;

            // Check for using of both destinations
            if (SecondFullFilename != null && SecondFullFilename.Length > 0)
            {	// Both
                // Check for equality of sequences
                if (FileEx.Exists(FirstFullFilename) && FileEx.Exists(SecondFullFilename))
                {   // Exists
                    // The three branches below decide which copy is used to rebuild the other one.
                    if (LoadLastSequence(FirstFullFilename, out sequence1) == false)
                    {   // Mh what's failing?!                        
                        if (LoadLastSequence(SecondFullFilename, out sequence2))
                        {	// First isn't ok but second. Restore first
                            SaveLastSequence(sequence2, FirstFullFilename);
                            sequence1 = sequence2;
                        }
                        else
                        {	//  Mh what's failing?!
                            return false;
                        }
                    }
                    else if (LoadLastSequence(SecondFullFilename, out sequence2) == false)
                    {	// Second isn't ok but first. Restore second.
                        SaveLastSequence(sequence1, SecondFullFilename);
                        sequence2 = sequence1;
                    }
                    // Calculate current sequence
                    currentSequence = sequence1 + 1;
                    // If those are different fix this!
                    if (sequence1 != sequence2)
                        SaveLastSequence(sequence1, SecondFullFilename);
                }
                else if (FileEx.Exists(FirstFullFilename) && FileEx.Exists(SecondFullFilename) == false)
                {	// Only first path exists. Restore file at second path.
                    if (LoadLastSequence(FirstFullFilename, out sequence1) == false)
                        return false;
                    // Calculate current sequence
                    currentSequence = sequence1 + 1;
                    SaveLastSequence(sequence1, SecondFullFilename);
                }
                else if (FileEx.Exists(FirstFullFilename) == false && FileEx.Exists(SecondFullFilename))
                {	// Only second path exits. Restore file at first path.
                    if (LoadLastSequence(SecondFullFilename, out sequence2) == false)
                        return false;
                    // Calculate current sequence
                    currentSequence = sequence2 + 1;
                    SaveLastSequence(sequence2, FirstFullFilename);
                }
                else
                {	// Neither first nor second path exists.
                    return false;
                }
            }
            else
            {	// Only one
                // Without a second path, only the first file is checked and nothing is repaired.
                if (FileEx.Exists(FirstFullFilename) && LoadLastSequence(FirstFullFilename, out sequence1))	// Exists
                    currentSequence = sequence1 + 1;
                else
                    return false;
            }

            // Test maximum sequence reached
            if (LastSequence == MaximumSequence)
                return false;
            // Check minimal sequence bound
            if (currentSequence >= MinimumSequence && currentSequence <= MaximumSequence)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Initializes the sequential number manager.
        /// </summary>
        /// <param name="startValue">Last sequence number.</param>
        public void Initialize(long startValue)
        {
            // Basic range checks
            if (startValue < 0) throw new ArgumentException("Ungültige laufende Nummer", "startValue");
            // startValue is the next number to hand out, and one less than it is stored. Example:
            // Initialize(1) stores 0, and the next Get returns "1".
            if (startValue < MinimumSequence || startValue > MaximumSequence) throw new ArgumentException("Ungültige laufende Nummer", "startValue");
            if (MinimumSequence < 0) throw new ArgumentException("Ungültige MinimumSequence", "startValue");
            if (MinimumSequence >= MaximumSequence) throw new ArgumentException("Ungültige MinimumSequence", "startValue");

            // Set value
            LastSequence = startValue - 1;
        }

        /// <summary>
        /// Sets the counter the size of a sequence number.
        /// </summary>
        /// <param name="digits">Size of a sequence number.</param>
        public void SetCounterSize(int digits)
        {
            // Calculate max value
            if (digits > 0)
            {
                // Builds the largest number with the given count of digits. Example: 3 digits
                // gives 9 + 90 + 900 = 999. From 19 digits on, the value exceeds long and wraps
                // around.
                long factor = 0;
                // Maximum sequence number with a maximum counter size of "digits"
                for (long i = 0, j = 1; i < digits; i++, j *= 10) factor += 9 * j;
                // Set the maximum
                m_MaximumSequence = factor;
            }
            else
            {	// Default
                m_MaximumSequence = long.MaxValue;
            }
        }

        /// <summary>
        /// Gets a new sequence number.
        /// </summary>
        /// <returns>
        /// A new sequence number.
        /// </returns>
        public string Get()
        {
            // Reset counter if maximum was reached
            if (LastSequence == MaximumSequence) Initialize(MinimumSequence);

            // The number handed out is the stored value plus one. Without automatic increase,
            // repeated calls return the same number until Increase is called.
            string ret = (LastSequence + 1).ToString();
            if (m_AutomaticIncrease) Increase();
            return ret;
        }

        /// <summary>
        /// Increases the sequence number.
        /// </summary>
        public void Increase()
        {
            // Reset counter if maximum was reached
            if (LastSequence == MaximumSequence) Initialize(MinimumSequence);
            // When the maximum is reached, Initialize(MinimumSequence) stores the minimum minus
            // one, so the next number is the minimum again.
            LastSequence = LastSequence + 1;
        }
    }
}
