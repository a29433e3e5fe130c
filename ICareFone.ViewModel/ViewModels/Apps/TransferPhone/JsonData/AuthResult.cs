/*
 * Holds two counts and reports success when the fail count is zero.
 */
namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.JsonData
{
    public class AuthResult
    {
        /// <summary>
        /// 成功数量
        /// </summary>
        public int succeed { get; set; }
        /// <summary>
        /// 失败数量
        /// </summary>
        public int fail { get; set; }
        /// <summary>
        /// This depends on fail alone, so succeed 0 with fail 0 still reads as authed.
        /// </summary>
        public bool IsAuthed
        {
            get
            {
                return fail == 0;
            }
        }
    }
}
