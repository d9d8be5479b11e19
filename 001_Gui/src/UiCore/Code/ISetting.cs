namespace UiCore.Code
{
	/// <summary>
	/// Both members return plain text, so callers do any type parsing themselves.
	/// </summary>
	public interface ISetting
	{
		/// <summary>
		/// Return name of setting, does not check if name is valid
		/// </summary>
		string Name();
		/// <summary>
		/// Return value of the setting, does not check if setting is const
		/// </summary>
		string TextValue();
	}
}
