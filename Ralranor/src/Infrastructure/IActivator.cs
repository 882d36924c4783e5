namespace Ralranor.Infrastructure
{
	/// <summary>
	/// Liefert die Instanz zu einer Bindung.
	/// </summary>
	public interface IActivator
	{
		T GetInstance<T>();
	}

	/// <summary>
	/// Ordnet Schlüsseln einen Aktivator zu; null, wenn der Schlüssel unbekannt ist.
	/// </summary>
	public interface IBinder
	{
		IActivator GetActivator(string key);
	}

	/// <summary>
	/// Liefert Objekte zu Schlüsseln über die gebundenen Aktivatoren.
	/// </summary>
	public interface IObjectFactory
	{
		T Get<T>(string key);

		T Get<T>(string key, T defaultInstance);

		T Get<T>(string key, F<T> defaultInstanceProvider);

		bool IsKnown(string key);
	}

	/// <summary>
	/// Art eines Arguments der dynamischen Aktivierung.
	/// </summary>
	public enum DynamicActivationArgumentType
	{
		FixedValue,
		Reference,
		Array
	}
}
