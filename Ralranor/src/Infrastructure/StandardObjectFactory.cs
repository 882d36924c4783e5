/*
 * Resolves keyed objects by asking binders, in the order they were given or added, for an
 * activator and letting the first match create the instance. The binder list is guarded by a lock,
 * while instance creation runs outside it.
 */
using System.Collections.Generic;

namespace Ralranor.Infrastructure
{
  public class StandardObjectFactory : IObjectFactory
  {
    private List<IBinder> m_Binder;
    private readonly object m_InstanceLock = new object();

    public StandardObjectFactory(params IBinder[] binder)
    {
      Ensure.ArgumentNotNull(binder, "binder");
      // A null array or any null element throws, so lookups never meet a null binder.
      Ensure.ListContainsNotNull(binder, "binder");

      m_Binder = new List<IBinder>(binder);
    }

    private IActivator GetActivator(string key)
    {
      Ensure.ArgumentNotNull(key, "key");
      IActivator activator = null;
      lock(m_InstanceLock)
      {
        foreach (var binder in m_Binder)
        {
          if ((activator = binder.GetActivator(key)) != null)
          {
            break;
          }
        }
      }
      return activator;
    }

    public void AddBinder(IBinder binder)
    {
      Ensure.ArgumentNotNull(binder, "binder");
      lock(m_InstanceLock)
      {
        m_Binder.Add(binder);
      }
    }

    public T Get<T>(string key)
    {
      IActivator activator = GetActivator(key);
      if (activator == null)
      {
        // Unlike the overloads with a default, an unknown key here throws ActivationException.
        throw new ActivationException(string.Format("Bindung für <{0}> nicht konfiguriert", key));
      }

      return activator.GetInstance<T>();
    }

    public T Get<T>(string key, T defaultInstance)
    {
      IActivator activator = GetActivator(key);
      if (activator == null)
      {
        return defaultInstance;
      }

      return activator.GetInstance<T>();
    }

    public T Get<T>(string key, F<T> defaultInstanceProvider)
    {
      // The provider is checked even when a binding exists, but called only when none does.
      Ensure.ArgumentNotNull(defaultInstanceProvider, "defaultInstanceProvider");

      IActivator activator = GetActivator(key);
      if (activator == null)
      {
        return defaultInstanceProvider();
      }

      return activator.GetInstance<T>();
    }

    /// <summary>
    /// Repeats the lookup without creating anything.
    /// </summary>
    public bool IsKnown(string key)
    {
      Ensure.ArgumentNotNull(key, "key");
      IActivator activator = null;
      lock (m_InstanceLock)
      {
        foreach (var binder in m_Binder)
        {
          if ((activator = binder.GetActivator(key)) != null)
          {
            break;
          }
        }
      }
      return (activator != null);
    }
  }
}
