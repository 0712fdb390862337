/*
 * Shows the localized store price for one of four products chosen by index and starts a purchase
 * when clicked. SetItem maps index to a store product code and reads its price from
 * PurchaseManager's store controller; OnClickItem later sends that code to PurchaseManager.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using PelbeLor;

public class PurchaseItem : MonoBehaviour
{
    /// <summary>
    /// 1 is the no-ads product and 2 to 4 the choco products; other values leave productCode null
    /// and the label unchanged.
    /// </summary>
    public int index;

    string productCode;

    public UILabel m_itemPrice;

    private void Start()
    {
        SetItem();
    }

    public void SetItem()
    {
        if(index == 1)
        {
            productCode = "ds_noads";
            // While the store controller is null the label keeps its authored text, and Start
            // calls SetItem only once, so a later call is needed to show prices.
            if(PurchaseManager.Instance.StoreController != null)
            {
                // Once no-ads is owned, the label shows the soldout string instead of a price.
                m_itemPrice.text = SPASAdManager.Instance.IsNoAds ? StringBagStorage.Instance.GetString("shopui_soldout") : PurchaseManager.Instance.StoreController.products.WithStoreSpecificID(productCode).metadata.localizedPriceString;
            }
        }else if(index == 2)
        {
            productCode = "ds_choco1";
            if (PurchaseManager.Instance.StoreController != null)
            {
                m_itemPrice.text = PurchaseManager.Instance.StoreController.products.WithStoreSpecificID(productCode).metadata.localizedPriceString;
            }
        }
        else if(index == 3)
        {
            productCode = "ds_choco2";
            if (PurchaseManager.Instance.StoreController != null)
            {
                m_itemPrice.text = PurchaseManager.Instance.StoreController.products.WithStoreSpecificID(productCode).metadata.localizedPriceString;
            }
        }
        else if (index == 4)
        {
            productCode = "ds_choco3";
            if (PurchaseManager.Instance.StoreController != null)
            {
                m_itemPrice.text = PurchaseManager.Instance.StoreController.products.WithStoreSpecificID(productCode).metadata.localizedPriceString;
            }
        }
    }

    public void OnClickItem()
    {
        if(productCode == "ds_noads" || productCode == "ds_noads1")
        {
            UIManager.Instance.OnClickShopCloseWithOutAD();
            PurchaseManager.Instance.OnPurchaseClicked(productCode);
        }
        else
        {
            // Other products pass through a confirmation popup first; the shop closes and the
            // purchase starts only when it reports true.
            UIManager.Instance.OpenShopGooglePopup((bool suc) => {
                if(suc)
                {
                    UIManager.Instance.OnClickShopCloseWithOutAD();
                    PurchaseManager.Instance.OnPurchaseClicked(productCode);
                }
            });
        }
        
    }
}
