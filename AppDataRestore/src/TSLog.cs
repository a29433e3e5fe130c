/*
 * Every method body is empty, so TSLog_Write accepts the text and returns without writing it
 * anywhere. Dispose only suppresses finalization.
 */
using System;

internal class TSLog : IDisposable
{
    public TSLog()
    {
    }

    public void TSLog_Write(string logStr)
    {
    }

    #region IDisposeable
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
