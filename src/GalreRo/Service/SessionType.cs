using GalreRo.Model;
using Xamarin.Forms;

namespace GalreRo.Service
{
    /// <summary>
    /// 链接方式
    /// </summary>
    public enum SessionType
    {
        /// <summary>
        /// 未连接
        /// </summary>
        None,
        /// <summary>
        /// 通过Axure Share平台链接
        /// </summary>
        ValdeRo,
        /// <summary>
        /// 通过Enterprise链接
        /// </summary>
        Enterprise,
    }
}
