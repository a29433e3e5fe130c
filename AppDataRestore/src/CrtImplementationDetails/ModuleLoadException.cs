using System;

namespace CrtImplementationDetails
{
	/// <summary>
	/// Raised when the module's startup fails; the message says which step failed.
	/// </summary>
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public ModuleLoadException(string message) : base(message)
		{
		}

		public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
