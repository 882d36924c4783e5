using Ralranor.Operating.Messages;

namespace Ralranor.Operating
{
	/// <summary>
	/// Stores operational messages together with the device and mandant ids set before.
	/// </summary>
	public interface IOperationalMessagePersistor
	{
		void SetDeviceId(string id);

		void SetMandantId(string id);

		void Persist(AbstractOperationalMessage message);
	}
}
