using Newtonsoft.Json;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
}
