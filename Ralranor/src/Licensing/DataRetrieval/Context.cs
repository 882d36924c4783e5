/*
 * Holds the time provider, machine id and mandant id together.
 */
namespace Ralranor.Licensing.DataRetrieval
{
    public class Context
    {
        public ITimeProvider TimeProvider { get; set; }
        public string MachineId { get; set; }
        public uint MandantId { get; set; }
    }
}
