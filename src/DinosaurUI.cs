/*
 * Runs the dinosaur selection screen. Arrow buttons step a 1-based index, and SetDino refreshes
 * the portrait and the unlock, purchase and select controls from UserManager's ownership, current
 * choice and unlock check. Dinosaurs above kDino5 show a price panel with a height-plus-chocolate
 * cost and a localized store price. Lower ones show a single unlock button that spends chocolate.
 * Start resolves every child by name and sets isInit, and SetDino does nothing before that. Each
 * click handler ends with UpdateDino so the screen shows the new state.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using PelbeLor;

public class DinosaurUI : MonoBehaviour {
    private GameObject m_btLeft;
    private GameObject m_btRight;
    private GameObject m_btUnlock;

	private GameObject m_btSelect;

	private UILabel m_btSelectLabel;

    private GameObject m_iconUnlock;
    private GameObject m_iconSelected;

    private DinoPortrait m_dino;

    private UILabel m_ftLabel;
    private UILabel m_chocoLabel;
    
    private GameObject m_btUnlockPrice;
    private UILabel m_priceFtLabel;
    private UILabel m_priceChocoLabel;
    private UILabel m_priceCurLabel;

    /// <summary>
    /// The 1-based dinosaur shown on screen, which can differ from UserManager's current dinosaur
    /// until Select is pressed.
    /// </summary>
    private int m_index = 1;

    private Color m_selectColor;

    public bool isInit = false;


	// Use this for initialization
	void Start () {
        m_btLeft = transform.Find("BtLeft").gameObject;
        m_btRight = transform.Find("BtRight").gameObject;
        m_btUnlock = transform.Find("BtUnlock").gameObject;
        m_ftLabel = m_btUnlock.transform.Find("ftLabel").GetComponent<UILabel>();
        m_chocoLabel = m_btUnlock.transform.Find("OreoLabel").GetComponent<UILabel>();
        m_btSelect = transform.Find("BtSelect").gameObject;
		m_btSelectLabel = m_btSelect.transform.Find("Label").GetComponent<UILabel>();
        m_iconUnlock = transform.Find("UnlockIcon").gameObject;
        m_iconSelected = transform.Find("SelectedIcon").gameObject;
        m_dino = transform.Find("Dino").gameObject.GetComponent<DinoPortrait>();

        m_btUnlockPrice = transform.Find("BtUnlockPrice").gameObject;
        GameObject goPrice = m_btUnlockPrice.transform.Find("Choco").gameObject;
        m_priceFtLabel = goPrice.transform.Find("ftLabel").GetComponent<UILabel>();
        m_priceChocoLabel = goPrice.transform.Find("OreoLabel").GetComponent<UILabel>();
        goPrice = m_btUnlockPrice.transform.Find("Price").gameObject;
        m_priceCurLabel = goPrice.transform.Find("PriceLabel").GetComponent<UILabel>();

        // The label's starting colour is kept so enabled controls can return to it after being
        // greyed out.
        m_selectColor = m_btSelectLabel.color;
        

        // The screen opens on the dinosaur the user already has selected.
        m_index = TMonoSingleton<UserManager>.Instance.CurrentDino;

        isInit = true;

        SetDino(m_index);
	}

    public void SetDino()
    {
        SetDino(m_index);
    }

    

    public void SetDino(int id)
    {
        // Guards against calls before Start has found the child objects, whose fields would still
        // be null.
        if(isInit == false)
        {
            return;
        }

        m_dino.SetDino(id);

        // The left arrow hides at kDino1 and the right arrow at kDinoMax-1. While only the arrows
        // change m_index, it stays within the dinosaur ids.
        m_btLeft.SetActive(id > (int)Const.DINOSAUR.kDino1);
        m_btRight.SetActive(id < (int)Const.DINOSAUR.kDinoMax-1);

        if ( id > (int)Const.DINOSAUR.kDino5 )
        {
            m_btUnlockPrice.SetActive(TMonoSingleton<UserManager>.Instance.IsHaveDino(id) == false);
            m_btUnlock.SetActive(false);
            // Whether the height and chocolate cost is met decides the Choco button's enabled
            // state, sprite and label colours together.
            m_btUnlockPrice.transform.Find("Choco").GetComponent<UIButton>().isEnabled = TMonoSingleton<UserManager>.Instance.CheckUnlockDino(GetDinoFt(id), GetDinoChoco(id));
            m_btUnlockPrice.transform.Find("Choco").GetComponent<UISprite>().spriteName = TMonoSingleton<UserManager>.Instance.CheckUnlockDino(GetDinoFt(id), GetDinoChoco(id)) ? "bt_yellow" : "bt_gray";
            foreach (UILabel label in m_btUnlockPrice.transform.Find("Choco").GetComponentsInChildren<UILabel>())
            {
                label.color = TMonoSingleton<UserManager>.Instance.CheckUnlockDino(GetDinoFt(id), GetDinoChoco(id)) ? m_selectColor : Color.gray;
            }


            m_priceFtLabel.text = string.Format("{0}ft +", GetDinoFt(id));
            m_priceChocoLabel.text = GetDinoChoco(id).ToString();
            // The store price is only filled in once the store controller exists; until then the
            // label keeps its previous text. kDino6 maps to product "ds_dino1" and every other id
            // here to "ds_dino2".
            if(TMonoSingleton<PelbeLor.PurchaseManager>.Instance.StoreController!=null)
                m_priceCurLabel.text = TMonoSingleton<PelbeLor.PurchaseManager>.Instance.StoreController.products.WithStoreSpecificID(id == (int)Const.DINOSAUR.kDino6 ? "ds_dino1" : "ds_dino2").metadata.localizedPriceString;
        }
        else
        {
            m_btUnlock.SetActive(TMonoSingleton<UserManager>.Instance.IsHaveDino(id) == false);
            m_btUnlockPrice.SetActive(false);
            m_btUnlock.GetComponent<UIButton>().isEnabled = TMonoSingleton<UserManager>.Instance.CheckUnlockDino(GetDinoFt(id), GetDinoChoco(id));
            m_btUnlock.GetComponent<UISprite>().spriteName = TMonoSingleton<UserManager>.Instance.CheckUnlockDino(GetDinoFt(id), GetDinoChoco(id)) ? "bt_yellow" : "bt_gray";


            m_ftLabel.text = string.Format("{0}ft +", GetDinoFt(id));
            m_chocoLabel.text = GetDinoChoco(id).ToString();
        }

        // An unowned dinosaur shows the lock icon and no select button. An owned one shows select,
        // which is greyed out with the "selected" text when it is already the current dinosaur.
        m_iconUnlock.SetActive(TMonoSingleton<UserManager>.Instance.IsHaveDino(id) == false);
        m_btSelect.SetActive(TMonoSingleton<UserManager>.Instance.IsHaveDino(id));
        m_btSelect.GetComponent<UIButton>().isEnabled = TMonoSingleton<UserManager>.Instance.CurrentDino != id;
        m_btSelect.GetComponent<UISprite>().spriteName = TMonoSingleton<UserManager>.Instance.CurrentDino == id ? "bt_gray" : "bt_yellow";
        m_btSelectLabel.text = TMonoSingleton<UserManager>.Instance.CurrentDino == id ? StringBagStorage.Instance.GetString( "dinosaurui_selected") : StringBagStorage.Instance.GetString( "dinosaurui_select");
        m_btSelectLabel.color = TMonoSingleton<UserManager>.Instance.CurrentDino == id ? Color.gray : m_selectColor;
        m_iconSelected.SetActive(TMonoSingleton<UserManager>.Instance.IsHaveDino(id)&&TMonoSingleton<UserManager>.Instance.CurrentDino == id);
    }

    public void UpdateDino()
    {
        SetDino(m_index);
    }

    public void OnClickBtLeft()
    {
        m_index--;
        UpdateDino();
    }

    public void OnClickBtRight()
    {
        m_index++;
        UpdateDino();
    }

    public void OnClickBtUnlockPrice()
    {
        // Uses the same product mapping as the price label. The screen is not refreshed here; the
        // purchase outcome is left to PurchaseManager.
        string id = m_index == (int)Const.DINOSAUR.kDino6 ? "ds_dino1" : "ds_dino2";

        TMonoSingleton<PelbeLor.PurchaseManager>.Instance.OnPurchaseClicked(id);
    }

    public void OnClickBtUnlcok()
    {
        // Rechecks the cost on click, since the button state may be out of date.
        if(TMonoSingleton<UserManager>.Instance.CheckUnlockDino(GetDinoFt(m_index), GetDinoChoco(m_index)) == false)
        {
            return;
        }
        // Only chocolate is deducted; the height value is a requirement and is not spent. The new
        // dinosaur is then added and selected.
        TMonoSingleton<UserManager>.Instance.ChangeChoco(-GetDinoChoco(m_index));
        TMonoSingleton<UserManager>.Instance.AddDino(m_index);
        select(m_index);
        UpdateDino();
    }

    public void OnClickBtSelect()
    {
        select(m_index);
        UpdateDino();
    }

    /// <summary>
    /// Stores m_index as the current dinosaur; every caller passes m_index, so the argument and
    /// field match.
    /// </summary>
    private void select(int id)
    {

		TMonoSingleton<UserManager>.Instance.SetCurrentDino(m_index);
    }

    /// <summary>
    /// Height requirement per dinosaur, for example 70 for kDino2. kDino1 and any unlisted id
    /// return 0.
    /// </summary>
    private int GetDinoFt(int index)
    {
        switch (index)
        {
            case (int)Const.DINOSAUR.kDino2: return 70;

            case (int)Const.DINOSAUR.kDino3: return 100;

            case (int)Const.DINOSAUR.kDino4: return 150;

            case (int)Const.DINOSAUR.kDino5: return 200;

            case (int)Const.DINOSAUR.kDino6: return 300;

            case (int)Const.DINOSAUR.kDino7: return 400;
        }

        return 0;
    }

    /// <summary>
    /// Chocolate cost per dinosaur, for example 6900 for kDino2. kDino1 and any unlisted id return
    /// 0, so unlocking them costs nothing.
    /// </summary>
    private int GetDinoChoco(int index)
    {
        switch (index)
        {
            case (int)Const.DINOSAUR.kDino2: return 6900;

            case (int)Const.DINOSAUR.kDino3: return 17900;

            case (int)Const.DINOSAUR.kDino4: return 27900;

            case (int)Const.DINOSAUR.kDino5: return 45900;

            case (int)Const.DINOSAUR.kDino6: return 69900;

            case (int)Const.DINOSAUR.kDino7: return 104900;
        }

        return 0;
    }
}
