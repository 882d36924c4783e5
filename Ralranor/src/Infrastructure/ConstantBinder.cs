using System.Collections.Generic;

namespace Ralranor.Infrastructure
{
	/// <summary>Zuordnung von konstanten Objekten mittels Schlüssel.</summary>
	public class ConstantBinder : IBinder
	{
		#region MemberVariables
		/// <summary>
		/// Keys are compared by Dictionary's default string comparer, so they are case-sensitive.
		/// </summary>
		private Dictionary<string, object> m_Bindings;	// zugeordnete Objekte
		private readonly object m_InstanceLock = new object();// für Thread proof
		#endregion

		#region Constructor

		public ConstantBinder()
		{
			m_Bindings = new Dictionary<string, object>();
		}

		public ConstantBinder(string key, object instance) : this()
		{
			AddBinding(key, instance);
		}
		#endregion

		#region PublicMethods
		/// <summary>Löscht die Bindings.</summary>
		public void ClearBindings()
		{
			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				m_Bindings.Clear();
			} // Thread Safe Ende
		}

		/// <summary>Fügt ein Binding hinzu.</summary>
		public void AddBinding(string key, object instance)
		{
			Ensure.ArgumentNotNull(key, "key");
			Ensure.ArgumentNotNull(instance, "instance");

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				// Adding an existing key replaces its instance instead of throwing.
				if (m_Bindings.ContainsKey(key))
				{
					m_Bindings[key] = instance;
				}
				else
				{
					m_Bindings.Add(key, instance);
				}
			} // Thread Safe Ende
		}

		/// <summary>Löscht ein Binding.</summary>
		public void RemoveBinding(string key)
		{
			Ensure.ArgumentNotNull(key, "key");

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				// Removing a key that is not present is not an error.
				m_Bindings.Remove(key);
			} // Thread Safe Ende
		}

		/// <summary>Erstellt einen neuen KonstantActivator für die Instanz des gegebenen Schlüssels.</summary>
		public IActivator GetActivator(string key)
		{
			Ensure.ArgumentNotNull(key, "key");

			IActivator creator;

			// Thread Safe Anfang
			lock (m_InstanceLock)
			{
				// Returns null for an unknown key; each call wraps the current instance in a new
				// ConstantActivator.
				creator = m_Bindings.ContainsKey(key) ? new ConstantActivator(m_Bindings[key]) : null;
			} // Thread Safe Ende

			return creator;
		}
		#endregion
	}
}
