using System;

namespace CrtImplementationDetails
{
	/// <summary>
	/// Raised when the cleanup after a failed module load fails too; it keeps both exceptions.
	/// </summary>
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		public Exception NestedException { get; }
	}
}
