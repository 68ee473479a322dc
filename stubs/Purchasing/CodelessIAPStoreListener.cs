// Stands in for Unity IAP's CodelessIAPStoreListener: initialization is recorded; no store is reached.
namespace UnityEngine.Purchasing
{
    public class CodelessIAPStoreListener
    {
        // Stand-in only: whether the game started purchasing.
        public static bool IsInitialized { get; internal set; }

        public static void InitializeCodelessPurchasingOnLoad()
        {
            IsInitialized = true;
        }
    }
}
