/*
 * Grants in-game currency when Unity IAP purchases complete. Awake attaches BuyDiamonds to the
 * three diamond packs and PurchaseGeneralhandler to the other three buttons, skipping unassigned
 * ones. Each handler credits PlayerDataManager and passes the credited gold and diamond amounts to
 * UIRewardPopUp.RegisterReward.
 */
using Synovik.Meta.Data;
using Synovik.Meta.Equipment;
using UILogic.UIreward2;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPButtonsController : MonoBehaviour
{
    [Header("IAPButtons")]
    [SerializeField] IAPButton SmallPack;
    [SerializeField] IAPButton MediumPack;
    [SerializeField] IAPButton HugePack;
    [SerializeField] IAPButton ChristmassHuge2018;
    [SerializeField] IAPButton ChristmassSmall2018;
    [SerializeField] IAPButton ConstantSale;
    [Header("Santa kostyl")]
    [SerializeField] EquipmentInfo Santa;


    private void BuyDiamonds(Product product)
    {
        // Uses the product's single payout; the int cast truncates the quantity, e.g. 99.9 becomes
        // 99, and the popup gets 0 gold.
        PlayerDataManager.Instance.Diamonds += (int) product.definition.payout.quantity;
        UIRewardPopUp.RegisterReward(0, (int) product.definition.payout.quantity);

    }


    // Use this for initialization
    public void Awake()
    {
        if (SmallPack != null) SmallPack.onPurchaseComplete.AddListener(BuyDiamonds);
        if (MediumPack != null) MediumPack.onPurchaseComplete.AddListener(BuyDiamonds);
        if (HugePack != null) HugePack.onPurchaseComplete.AddListener(BuyDiamonds);

        if (ChristmassHuge2018 != null) ChristmassHuge2018.onPurchaseComplete.AddListener(PurchaseGeneralhandler);
        if (ChristmassSmall2018 != null) ChristmassSmall2018.onPurchaseComplete.AddListener(PurchaseGeneralhandler);
        if (ConstantSale != null) ConstantSale.onPurchaseComplete.AddListener(PurchaseGeneralhandler);
    }

    void PurchaseGeneralhandler(Product product)
    {
        var goldPrice = 0;
        var dPrice = 0;
        // Sums every currency payout: subtype "Diamonds" goes to diamonds and any other subtype to
        // gold, e.g. payouts of 500 Diamonds and 1000 Coins register gold 1000, diamonds 500.
        foreach (var payout in product.definition.payouts)
        {
            switch (payout.type)
            {
                case PayoutType.Currency:
                    if (payout.subtype.Equals("Diamonds"))
                    {
                        PlayerDataManager.Instance.Diamonds += (int) payout.quantity;
                        dPrice += (int) payout.quantity;
                    }
                    else
                    {
                        PlayerDataManager.Instance.Gold += (int) payout.quantity;
                        goldPrice += (int) payout.quantity;
                    }

                    break;
                case PayoutType.Item:
                    // Item payouts add nothing to the registered totals; only the one whose data
                    // is "Santa" has any effect.
                    if (payout.data.Equals("Santa"))
                        PurchaseXmasSpecial();
                    break;
            }
        }

        UIRewardPopUp.RegisterReward(goldPrice, dPrice);
    }


    void PurchaseXmasSpecial()
    {
        // Gold equal to Santa.Cost is credited before Santa.Buy is called, then the winter event
        // flag is set.
        PlayerDataManager.Instance.Gold += Santa.Cost;
        Santa.Buy();
        UIDataManager.Instance.WinterEventBought = true;
    }
    
}
