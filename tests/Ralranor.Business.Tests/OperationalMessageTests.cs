/*
 * Persists three operational messages through the static OperationalMessageServicePoint into a
 * temporary file and checks the exact lines written. The service point's settings are global, so
 * the test first turns SwallowExceptions off and installs its own persistor. It resets both in
 * finally, back to no persistor with swallowing on, so later tests do not write into this file.
 */
using System;
using System.IO;
using System.Text;
using Ralranor.Io;
using Ralranor.Operating;
using Ralranor.Operating.Messages;
using Ralranor.Operating.Persistence;
using Xunit;

namespace Ralranor.Business.Tests
{
    public class OperationalMessageTests
    {
        private static long Seconds(AbstractOperationalMessage message)
        {
            // Gives whole seconds since a fixed base time, the form in which the expected lines
            // carry the message time; the cast drops any fraction.
            return (long)(message.Time - new DateTime(2010, 1, 1)).TotalSeconds;
        }

        [Fact]
        public void MessagesArePersistedWithDeviceAndMandantIds()
        {
            // The GUID prefix in front of the generated name keeps repeated or parallel runs from
            // sharing one file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + OperationalMessagePersistor.GenerateFilename());
            var voltage = new VoltageFailureMessage();
            var watchdog = new WatchdogFailureMessage();
            var vehicle = new VehicleNumberReceivedMessage("98 80 3218 #1");
            try
            {
                OperationalMessageServicePoint.SwallowExceptions = false;
                OperationalMessageServicePoint.SetDeviceId("0042");
                OperationalMessageServicePoint.SetPersistor(new OperationalMessagePersistor(new FileExFileAdapter(path)));
                OperationalMessageServicePoint.SetMandantId("3");
                OperationalMessageServicePoint.Persist(voltage);
                OperationalMessageServicePoint.Persist(watchdog);
                OperationalMessageServicePoint.Persist(vehicle);
            }
            finally
            {
                OperationalMessageServicePoint.SetPersistor(null);
                OperationalMessageServicePoint.SwallowExceptions = true;
            }

            // The file is read as code page 1252. Device id and mandant id appear as the second
            // and third '#'-separated fields, and the vehicle number is expected without its '#',
            // the character that separates the fields.
            Assert.Equal(new[]
            {
                "1#0042#3#" + Seconds(voltage) + "#0#1#1#",
                "1#0042#3#" + Seconds(watchdog) + "#0#2#1#",
                "1#0042#3#" + Seconds(vehicle) + "#0#0#0#98 80 3218 1#",
            }, File.ReadAllLines(path, Encoding.GetEncoding(1252)));
            File.Delete(path);
        }
    }
}
