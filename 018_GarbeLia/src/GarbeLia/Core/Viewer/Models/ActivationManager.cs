using System.IO.Compression;
using ViewerSDK.CppBridge;

namespace GarbeLia.Core.Viewer.Models
{
    public class ActivationManager
    {
        public ActivationManager()
        {
        }

        /// <summary>
        /// 端末認証を行う
        /// </summary>
        /// <param name="activationId"> 端末認証ID </param>
        /// <returns> 端末認証成功か </returns>
        public static bool Activate(string activationId)
        {
            // Returns the bridge result as is; false means the device was not activated.
            return CShapeAndCppBridge.InitializeEngine(activationId);
        }

        /// <summary>
        /// 現在、エンジンが体験版か
        /// </summary>
        /// <returns> true:体験版 / false：正規版</returns>
        public static bool IsTrial()
        {
            // Reflects the engine state now, so the result may change after Activate.
            return CShapeAndCppBridge.IsTrialEngine();
        }
    }
}
