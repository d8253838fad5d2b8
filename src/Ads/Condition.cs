using UnityEngine;

namespace Ads
{
    /// <summary>
    /// The remove-ads purchase: complete once its purchase key holds 6 in PlayerPrefs, the project's
    /// record of purchases (UIDO.ClearData keeps such keys).
    /// </summary>
    public class Condition : ScriptableObject
    {
        public string purchaseKey;

        public bool IsComplete
        {
            get { return PlayerPrefs.GetInt(purchaseKey) == 6; }
        }
    }
}
