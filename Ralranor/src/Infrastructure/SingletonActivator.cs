/*
 * Wraps another activator and hands out the first instance it creates on every later call.
 */
namespace Ralranor.Infrastructure
{
  public class SingletonActivator : IActivator
  {
    private IActivator m_Activator;
    private object m_Instance;

    public SingletonActivator(IActivator activator)
    {
      Ensure.ArgumentNotNull(activator, "activator");

      m_Activator = activator;
    }

    public T GetInstance<T>()
    {
      if (m_Instance == null)
      {
        m_Instance = m_Activator.GetInstance<T>();
      }
      // A later request for an incompatible T fails on this cast.
      return (T)m_Instance;
    }
  }
}
