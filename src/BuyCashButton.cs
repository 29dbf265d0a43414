/*
 * Shop entry: ClickBuy passes this object and its key to the SDK billing. On success it adds
 * AddCoin to the user's money and, when removeAd is set, calls the manager to close interstitials.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyCashButton : SDKComponent {
    public string key;
    public int AddCoin;
    public Text addText;
    public int tempAddCoin;
    public Text tempAddCoinText;
    public float price;
    public Text priceText;
    public bool removeAd;
    
  

    // Use this for initialization
    void Start () {
	
	}
    public void ClickBuy()
    {
        //调用默认sdk组件购买此项目
        SDKManager.Instance().BillItem(this,key);
    }
    [ContextMenu("FillInfo")]
    public void FillInfo()
    {
            // The price is shown with two decimals, so 1.5 displays as $1.50.
            addText.text = Coins.ToSeparatedNumber(AddCoin.ToString(), 3, ",");
            tempAddCoinText.text = Coins.ToSeparatedNumber(tempAddCoin.ToString(),3,",");
        
            priceText.text = "$" + price.ToString("f2");
        
    }
    public override void BuySucceeded()
    {
        // Only AddCoin is credited; tempAddCoin is used only for display in FillInfo.
        Main.Sington().GetUserData().money += AddCoin;
        Debug.Log("BuyOK");
        if (removeAd)
        {
            SDKManager.Instance().CloseAdMobeInterstitialAllTheTime();
        }     
    }
}
