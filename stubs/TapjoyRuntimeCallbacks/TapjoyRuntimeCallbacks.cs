// Stand-in for the Tapjoy Unity SDK's TapjoyRuntimeCallbacks (not Tapjoy's code), written from its caller (TapjoyCallbacksSample).
// No ad SDK here: nothing calls these callbacks and nothing is sent.
using UnityEngine;

namespace TapjoyUnity
{
    public class TapjoyRuntimeCallbacks : MonoBehaviour
    {
        /// <summary>The Fyber user ID to hand to the Tapjoy services.</summary>
        public virtual string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
