/*
 * Common contract: keep the raw JSON text beside the parsed object and report its item count.
 */
namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public interface IReturnDataInfo
    {
        string JsonData { get; }
        void SetJsonData(string jsonData);
        int TotalCount { get; }
    }
}
