namespace b
{
	/// <summary>
	/// How far a startup step of the module has come.
	/// </summary>
	internal enum Progress
	{
		NotStarted
	}
}
