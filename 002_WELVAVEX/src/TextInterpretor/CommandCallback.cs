namespace TextInterpretor
{
	/// <summary>
	/// A command's handler for one option key: returns the text that replaces the command.
	/// </summary>
	public delegate string CommandCallback( CallbackPackage kCallbackPackage );
}
