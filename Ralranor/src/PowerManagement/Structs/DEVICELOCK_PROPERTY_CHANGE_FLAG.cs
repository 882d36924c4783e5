namespace Ralranor.PowerManagement.Structs
{
	/// <summary>
	/// Which property of the device lock screen a request changes.
	/// </summary>
	public enum DEVICELOCK_PROPERTY_CHANGE_FLAG
	{
		DEVICELOCK_PROPERTY_CHANGE_FLAG_Enabled = 1,
		DEVICELOCK_PROPERTY_CHANGE_FLAG_Visible = 2
	}
}
