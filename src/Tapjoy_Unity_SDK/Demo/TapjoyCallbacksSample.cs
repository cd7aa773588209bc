using UnityEngine;

namespace TapjoyUnity
{
	/// <summary>
    /// Tapjoy Unity SDK sample usage
    /// 
    /// Important - w/out a monobehaviour parent class, you must manually subscribe to, and unsubscribe from, the callbacks, using
    /// Tapjoy.SetRuntimeCallbackHandler() and Tapjoy.RemoveRuntimeCallBackHandler()
    /// 
    /// This sample class must be a subclass of TapjoyRuntimeCallbacks.  NOTE that there are some method signature changes from iOS to Android
    /// </summary>
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
	{
        /// <summary>
        /// Demonstrates how to pass in a Fyber user ID to the Tapjoy services
        /// </summary>
        /// <returns></returns>
        public override string GetFyberUserId()
        {
            // The returned string is what Tapjoy receives as the user ID; replace it with the real
            // ID of the current user.
            return string.Empty; // tradtionally as "<fyber uid>"
        }
    }
}
