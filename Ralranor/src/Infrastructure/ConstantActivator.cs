namespace Ralranor.Infrastructure
{
	/// <summary>Gibt konstante Objekte als Ergebnis von GetInstance zurück.</summary>
	public class ConstantActivator : IActivator
	{
		#region MemberVariables
		private readonly object m_Instance;	// Cache für Instanz
		#endregion

		#region Constructor

		/// <summary>
		/// The same instance is returned for every GetInstance call.
		/// </summary>
		public ConstantActivator(object instance)
		{
			Ensure.ArgumentNotNull(instance, "instance");

			m_Instance = instance;
		}

		#endregion

		#region PublicMethods

		/// <summary>Gibt die Instanz des gewünschten Typen zurück.</summary>
		public T GetInstance<T>()
		{
			// Only assignability is checked; for example, a string instance satisfies
			// GetInstance<object>.
			if (!typeof(T).IsAssignableFrom(m_Instance.GetType()))
			{
				// Zieltyp inkompatibel
				throw new ActivationException(string.Format(
					"Lieferung der <{0}>-Instanz nicht möglich (Zieltyp <{1}> inkompatibel mit <{0}>)",
					m_Instance != null ? m_Instance.GetType().Name : "null", typeof(T).Name));
			}

			// Instanz liefern
			return (T)m_Instance;
		}
		#endregion
	}
}
