/*
 * Contract for an on-screen progress indicator, with success, error and toast variants and Dismiss
 * to remove it.
 */
namespace Quaratia.Share.App.Dependency
{
    /// <summary>
    /// 进度提示接口
    /// </summary>
    public interface IProgressHud
    {
        /// <summary>
        /// The message defaults to null when the caller omits it.
        /// </summary>
        void Show(string message = null);

        void ShowSuccessWithStatus(string status);

        void ShowErrorWithStatus(string status);

        void ShowToast(string toast);

        void Dismiss();

    }
}
