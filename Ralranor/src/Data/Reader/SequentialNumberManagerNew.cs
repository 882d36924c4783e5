using System;
using System.IO;
//
using Ralranor.Io;
using Ralranor.Log;

namespace Ralranor.Data.Reader
{
    /// <summary>
    /// Implementation of ISequentialNumberManager
    /// </summary>
    public class SequentialNumberManagerNew : ISequentialNumberManager
    {
        #region Private member
        /// <summary>
        /// Holds one file only; this variant has no mirror copy.
        /// </summary>
        private IFile m_FileName;
        private long m_MinimumSequence;
        private long m_MaximumSequence;
        private bool m_AutomaticIncrease;

        #endregion
        #region Constructors
        /// <summary>
        /// Constructs a new sequential number manager.
        /// </summary>
        /// <param name="directory">Directory for the sequence number file.</param>
        /// <param name="fileName">Filename for sequence numbers.</param>
        /// <param name="deviceIdIntern">Device id that is used for the sequence number preset file.</param>
        /// <param name="automaticIncrease">True only if the sequence number should be incremented automatically by every call of 'get'.</param>
        public SequentialNumberManagerNew(
            IDirectory directory,
            string fileName,
            string deviceIdIntern,
            bool automaticIncrease
            )
        {
            if (directory == null) throw new ArgumentNullException("directory", "Ungültiges Verzeichnis");
            if (fileName == null) throw new ArgumentNullException("fileName", "Ungültiger Dateiname");
            // Unlike the other overload, a device id is required here, so the file name always
            // carries the padded id suffix.
            if (deviceIdIntern == null) throw new ArgumentNullException("deviceIdIntern", "Ungültige interne Geräte-Id");

            // Creates the directory if it is missing, where the mirrored variant would throw
            // instead.
            if (directory.Exists() == false)
                directory.Create();
            m_FileName = directory.ConstructFile(String.Format("{0}.{1}", fileName, deviceIdIntern.Trim().PadLeft(3, '0')));
            m_AutomaticIncrease = automaticIncrease;
            m_MinimumSequence = 1;
            SetCounterSize(0);
        }

        /// <summary>
        /// Constructs a new sequential number manager.
        /// </summary>
        /// <param name="directory">Directory for the sequence number file.</param>
        /// <param name="fileName">Filename for sequence numbers.</param>
        /// <param name="pnrId">Pnr id.</param>
        /// <param name="mandantId">Mandant id.</param>
        /// <param name="automaticIncrease">Specifies whether the counter is increased automatically after every get or whether one has to increase it manually.</param>
        /// <remarks>
        /// The name of the file which stores the preset for a sequential number is calculated with this formula:
        /// 
        /// fileName + "." + pnrId + "." + mandantId
        /// </remarks>
        public SequentialNumberManagerNew(
            IDirectory directory,
            string fileName,
            int pnrId,
            int mandantId,
            bool automaticIncrease
            )
        {
            if (directory == null) throw new ArgumentNullException("directory", "Ungültiges Verzeichnis");
            if (fileName == null) throw new ArgumentNullException("fileName", "Ungültiger Dateiname");

            if (directory.Exists() == false)
                directory.Create();
            // Example: "seq", 12 and 3 give "seq.12.3". Negative ids are not rejected in this
            // overload.
            m_FileName = directory.ConstructFile(String.Format("{0}.{1}.{2}", fileName, pnrId, mandantId));
            m_AutomaticIncrease = automaticIncrease;
            m_MinimumSequence = 1;
            SetCounterSize(0);
        }
        #endregion

        #region Private methods
        private IFile FileName
        {
            get { return m_FileName; }
        }

        /// <summary>
        /// Property to get and set the last sequence number.
        /// </summary>
        private long LastSequence
        {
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
            StreamReader file = null;
            try
            {
                // Try to load from first destination                
                file = Ralranor.Io.FileEx.OpenText (FileName.Name);
                // Reads only the first line. A missing or malformed file is logged and then
                // rethrown as an exception.
                return long.Parse(file.ReadLine());
            }
            catch (Exception ex)
            {
                LogGlobal.Multicast.Add(LogLevel.Error, "Fehler beim Laden der letzten Nummer: " + ex, "LoadLastSequence", true);
                throw new Exception("Fehler beim Laden der letzten Nummer", ex);
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        /// <summary>
        /// Saves the last sequence to the sequence number file.
        /// </summary>
        /// <param name="sequence">Sequence to store.</param>
        private void SaveLastSequence(long sequence)
        {
            try
            {
                // Store last sequence in file
                using (StreamWriter file = Ralranor.Io.FileEx.CreateText (FileName.Name))
                {
                    file.WriteLine(sequence.ToString());
                    file.Flush();
                }
            }
            catch (Exception ex)
            {
                LogGlobal.Multicast.Add(LogLevel.Error, "Fehler beim Speichern der letzten Nummer: " + ex, "SaveLastSequence", true);
                throw new Exception("Fehler beim Speichern der letzten Nummer", ex);
            }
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
            long sequence;
            long currentSequence;
            if (FileEx.Exists(FileName.Name))
            {
                // The file is read three times in this check: here, and twice when LastSequence is
                // compared.
                sequence = LoadLastSequence();
                currentSequence = sequence + 1;
                if (LastSequence == MaximumSequence)
                    return false;

                if (currentSequence >= MinimumSequence && currentSequence <= MaximumSequence)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Initializes the sequential number manager.
        /// </summary>
        /// <param name="startValue">Last sequence number.</param>
        public void Initialize(long startValue)
        {
            // Basic range checks
            if (startValue < 0) throw new ArgumentException("Ungültige laufende Nummer", "startValue");
            // Stores startValue minus one, so the next Get returns startValue.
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
                // Example: 4 digits gives 9999.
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

            // Adds one to the stored value. The file is updated only when automatic increase is on
            // or Increase is called.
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
            LastSequence = LastSequence + 1;
        }
    }
}
