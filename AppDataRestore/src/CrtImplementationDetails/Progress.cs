namespace CrtImplementationDetails
{
	/// <summary>
	/// How far a startup step of the module has come.
	/// </summary>
	internal enum Progress
	{
		NotStarted
	}
}
