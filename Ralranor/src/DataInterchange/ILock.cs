/*
 * Contract for a store of LockObject entries that are looked up and removed by a pnr string.
 */
namespace Ralranor.DataInterchange
{
  public interface ILock
  {
    bool Add(LockObject lockEntry);

    LockObject Get(string pnr);

    LockObject[] GetAll();

    bool Remove(string pnr);

    bool Delete();
  }
}
