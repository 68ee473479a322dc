/*
 * Credits diamonds for three IAP buttons, each adding its product's payout quantity, truncated to
 * int, to PlayerDataManager. All three fields must be assigned, or Start throws before the later
 * ones get listeners.
 */
using UnityEngine;

using UnityEngine.Purchasing;
using Synovik.Meta.Data;

public class IAPButtonsManagerExample : MonoBehaviour
{
    public IAPButton SmallPack;
    public IAPButton MediumPack;
    public IAPButton HugePack;
    // Use this for initialization
    void Start()
    {
        
        SmallPack.onPurchaseComplete.AddListener((Product product) =>
        {
            PlayerDataManager.Instance.Diamonds += (int)product.definition.payout.quantity;
        });
        MediumPack.onPurchaseComplete.AddListener((Product product) => {
            PlayerDataManager.Instance.Diamonds += (int)product.definition.payout.quantity;

        });
        HugePack.onPurchaseComplete.AddListener((Product product) => {
            PlayerDataManager.Instance.Diamonds += (int)product.definition.payout.quantity;

        });
    }

}
