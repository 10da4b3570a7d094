/*
 * Shows one Goods item in the shop and handles buying it. SetGood hides every buy button, then
 * shows the one that fits the item's GoodsType and saved PlayerPrefs flags, and enables the icon
 * collider only when the item may be used. Items are paid for with coins, a rewarded ad or a
 * real-money product, and each successful path calls ParentShop.GoodsFunctional and then
 * UpdateShop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0108
public class Slot : MonoBehaviour
{
    /// <summary>
    /// Picks the real-money product; only the two-argument SetGood writes it, so it stays 0
    /// otherwise, and 0 matches no branch in BuyBtnRealMoneyPressed.
    /// </summary>
    int m_indexRentatro;
	public SpriteNumber CostNumber;
	public SpriteRenderer Icon;
	public GameObject BtnBuyCoins;
	public GameObject BtnBuyAdd;
	public GameObject BtnBuyReal;
	public GameObject BtnLock;
	public GameObject Check;
	public GameObject PrefCoin;
	public Shop ParentShop;
	public Collider2D BtnIconCol;
	public Goods SlotGoods;
	/// <summary>
	/// Shared by all slots: the last slot whose ad or real-money button was pressed, so the static
	/// OnPurchages can credit it.
	/// </summary>
	static Slot mc_slotActive;
	GameObject m_iconGO;

    /// <summary>
    /// Runs the one-argument overload first, so a null item destroys the slot; the index is kept
    /// only for ForRealMoney goods.
    /// </summary>
    public void SetGood(Goods slotGoods, int _indexRentatro)
    {
        SetGood(slotGoods);
        if (SlotGoods != null)
        {
            if (SlotGoods.Type == GoodsType.ForRealMoney)
            {
                this.m_indexRentatro = _indexRentatro;
            } 

        }
    }

	public void SetGood(Goods slotGoods)
	{
		if(slotGoods == null)
		{
			Destroy(gameObject);
			return;
		}

		BtnBuyReal.SetActive(false);
		BtnBuyAdd.SetActive(false);
		BtnBuyCoins.SetActive(false);
		BtnLock.SetActive(false);

		SlotGoods = slotGoods;
		CostNumber.Set(SlotGoods.Cost);
		Icon.sprite = SlotGoods.Icon;

		// Removes the earlier icon instance so repeated calls do not stack icons; an IconGO
		// replaces the sprite.
		if(m_iconGO != null)
			Destroy(m_iconGO);
		if(SlotGoods.IconGO != null)
		{
			Icon.sprite = null;
			m_iconGO = Instantiate(SlotGoods.IconGO, Icon.transform);
		}
		// Off by default; turned back on below only for a Regular item already Enabled, or for a
		// ForFullApp item once fullApp is 1.
		BtnIconCol.enabled = false;

		if(SlotGoods.Type == GoodsType.Regular)
		{
			if(SlotGoods.Enabled == true)
			{
				BtnIconCol.enabled = true;
			}
			else
			{
				BtnBuyCoins.SetActive(true);
			}
		}

		Check.SetActive(false);
		// For the four lobby functions, the PlayerPrefs key of the same name holds the chosen
		// item's name, and a match shows the check mark.
		switch (SlotGoods.Functional)
		{
			case GoodsFunction.lobbyBackground:
				if(PlayerPrefs.GetString("lobbyBackground") == SlotGoods.name)
				{
					Check.SetActive(true);
				}
				break;
			case GoodsFunction.lobbyCuppoard:
				if(PlayerPrefs.GetString("lobbyCuppoard") == SlotGoods.name)
				{
					Check.SetActive(true);
				}
				break;
			case GoodsFunction.lobbyFlowers:
				if(PlayerPrefs.GetString("lobbyFlowers") == SlotGoods.name)
				{
					Check.SetActive(true);
				}
				break;
			case GoodsFunction.lobbyReception:
				if(PlayerPrefs.GetString("lobbyReception") == SlotGoods.name)
				{
					Check.SetActive(true);
				}
				break;
		}

		if(SlotGoods.Type == GoodsType.ForAdd)
		{
			BtnBuyAdd.SetActive(true);
			BtnIconCol.enabled = false;
		}

		if(SlotGoods.Type == GoodsType.ForRealMoney)
		{
			BtnBuyReal.SetActive(true);

			if(PlayerPrefs.GetInt("fullApp") == 1)
			{
				if(SlotGoods.Functional == GoodsFunction.FullApp)
				{
					BtnBuyReal.SetActive(false);
				}
			}
			BtnIconCol.enabled = false;
		}

		if(SlotGoods.Type == GoodsType.ForFullApp)
		{
			if(PlayerPrefs.GetInt("fullApp") == 0)
			{
				BtnLock.SetActive(true);
				BtnIconCol.enabled = false;
				slotGoods.Enabled = false;
			}
			else
			{
				slotGoods.Enabled = true;
				BtnIconCol.enabled = true;
			}
		}



	}

	IEnumerator HideBtn()
	{
		yield return new WaitForSeconds(0.45f);
		BtnBuyCoins.SetActive(false);
		ParentShop.UpdateShop();
	}

	//=============== BUY AD
	public void BuyBtnAddPressed()
	{
		Debug.LogError("BuyBtnAddPressed");
        mc_slotActive = this;
        YManager.RewardShow(this.gameObject, "OnRewarded", string.Empty, string.Empty);
	}

    public void OnRewarded(object[] _data)
    {
        Debug.LogError("-->>> OnRewarded");
        // The first element is parsed as a bool, so true grants the item, false shows a toast, and
        // any text other than True or False throws.
        if (bool.Parse(_data[0].ToString()))
        {
            ParentShop.GoodsFunctional(SlotGoods);
            ParentShop.UpdateShop();
        }
        else
        {
            YManager.ToastShow(1, "At this time there is no video for you");
        }
    }
	//=======================

	public void BuyBtnRealMoneyPressed()
    {
        Debug.LogError(">>> " + SlotGoods.CoinsEarning);
        mc_slotActive = this;
        // Coins are capped: a purchase goes ahead only while saved coins plus CoinsEarning stay
        // under 1000, so 900 coins and a 150-coin pack make 1050 and show the toast.
        if (PlayerPrefs.GetInt("coins") + SlotGoods.CoinsEarning < 1000)
        {
            // Indices 1, 2 and 3 buy consumables 0, 1 and 2; -1 grants the item at once with no
            // store call; any other value does nothing.
            if (m_indexRentatro == 1)
            {
                Debug.LogError("money 1");
                YPurchaseBridge.BuyConsumable(0);

            }
            else if (m_indexRentatro == 2)
            {
                Debug.LogError("money 2");
                YPurchaseBridge.BuyConsumable(1);
            }
            else if (m_indexRentatro == 3)
            {
                Debug.LogError("money 3");
                YPurchaseBridge.BuyConsumable(2);
            }
            else if (m_indexRentatro == -1)
            {
                Debug.LogError("money 4");
                OnPurchages();
            }
        }
        else
        {
            YManager.ToastShow(1, "Need to spend some money before buying new coins");
        }
	}

	/// <summary>
	/// Static, so it can run without a slot reference; it forwards to mc_slotActive and throws if
	/// no slot has set it yet.
	/// </summary>
	public static void OnPurchages()
	{
		Debug.LogError("OnPurchages");
        mc_slotActive.BuyMoney();
	}

	void BuyMoney()
	{
        print("BuyMoney");
		Debug.LogError("BuyBtnRealMoneyPressed");
		if(SlotGoods.Type == GoodsType.ForFullApp)
		{
			BtnBuyReal.SetActive(false);
		}

		ParentShop.GoodsFunctional(SlotGoods);
		ParentShop.UpdateShop();
	}

	public void BtnLockPressed()
	{
		StartCoroutine(Delay());
	}

	IEnumerator Delay()
	{
		SoundManager.PlaySound("magic3");
		yield return new WaitForSeconds(0.51f);
		ParentShop.ShowTab(2);
		yield return null;
	}	

	/// <summary>
	/// Flies a new coin from near the right screen edge to half a unit left of where it spawned,
	/// growing it from 0.2 to full size, then shrinks it and destroys it 1.75 s after spawning.
	/// </summary>
	IEnumerator CoinFly()
	{
		GameObject go = Instantiate(PrefCoin, transform);
		MoveControl.Instance.Move(go.transform, Vector3.right * (ScreenEdge.Right - 0.4f) + Vector3.up * 0.9f  + Vector3.back * 5.5f, go.transform.position + Vector3.left * 0.5f);
		MoveControl.Instance.ScaleAnim(go.transform, Vector3.one * 0.2f, Vector3.one , 4);
		yield return new WaitForSeconds(0.75f);
		MoveControl.Instance.ScaleAnim(go.transform, Vector3.one, Vector3.zero , 4);
		yield return new WaitForSeconds(1f);
		Destroy(go);
	}

	public void BuyBtnPressed()
	{
       Debug.LogError("BuyBtnPressed");
		SoundManager.PlaySound("coin");
		// Equal cost is enough: an item costing 50 with 50 saved coins leaves 0.
		if(SlotGoods.Cost <= PlayerPrefs.GetInt("coins"))
		{
			StartCoroutine(CoinFly());
			BtnIconCol.enabled = true;
			SlotGoods.Enabled = true;
			PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - SlotGoods.Cost);

			PlayerPrefs.SetInt(SlotGoods.name, 1);
			StartCoroutine(HideBtn());
			ParentShop.GoodsFunctional(SlotGoods);
			ParentShop.UpdateCoinsCounter();
			ParentShop.UpdateShop();
		}
		else
		{
			ParentShop.ShowCoinsFrame();
		}
	}

	public void GoodsIconPressed()
	{
		ParentShop.GoodsFunctional(SlotGoods);
	}


}
