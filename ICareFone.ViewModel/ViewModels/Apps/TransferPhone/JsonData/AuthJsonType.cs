/*
 * Selects whether AuthJson writes "permissions" or "query" as its type.
 */
namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public enum AuthJsonType
    {
        Permissions,
        Query
    }
}
