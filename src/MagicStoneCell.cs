/*
 * Fills one row of the magic stone store and handles its buy and watch-ad buttons. Setting must
 * run first, because it records the cell index and the store data that clickBuy later uses. It
 * also uses the index to choose between an in-app purchase layout and the ad-reward layout at
 * index 6. The ad path starts in clickAdView, and the ads callback then grants one magic powder
 * point and updates the count label. MaxViewButtonScript forwards press and release on a button to
 * a combination popup.
 */
using UnityEngine;
using System.Text;


public class MagicStoneCell : MonoBehaviour {
	public UISprite mCellBackground;
	public UISprite mProductSprite;
	public UIWidget mProductBackground;
	public UISprite mBuyButtonSprite;
	public UIButton mBuyButton;

	public GameObject mWatchAdButtonObject;
	public GameObject mBuyButtonObject;

	public HDLabel mTitleLabel;
	public HDLabel mCommentLabel;
	public HDLabel mCostLabel;
	public HDLabel mKeepCountLabel;

	private StringBuilder sb;
	/// <summary>
	/// Store data for mCellIndex, read in Setting and handed to the store manager when a purchase
	/// starts.
	/// </summary>
	private HDStruct.MagicStoneStoreData mMagicStoneStoreData;
	private int mCellIndex = 0;

	public void Setting(int index) {
		if (sb == null)
			sb = new StringBuilder ();
		mCellIndex = index;
		mMagicStoneStoreData = DataManager.instance.mMagicStoneStoreData.GetData(mCellIndex);
		mTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mMagicStoneStoreData.strTitle));
		mCommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mMagicStoneStoreData.strComment));
		switch(index) {
		case 0:
		case 1:
			mCellBackground.spriteName = "ui_store_11";
			mKeepCountLabel.gameObject.SetActive(false);
			mWatchAdButtonObject.SetActive(false);
			mBuyButtonObject.SetActive(true);
			// Cells 0 and 1 map to purchase products 4 and 5; clickBuy uses the same mapping.
			mCostLabel.ForceText("" + Purchaser.Instance.Price((Purchaser.IAPProduct)(mCellIndex+4)));
			break;
		case 6:
			mCellBackground.spriteName = "ui_store_12";
			mProductSprite.spriteName = "ui_store_26";
			mKeepCountLabel.gameObject.SetActive(true);
			mWatchAdButtonObject.SetActive(true);
			mBuyButtonObject.SetActive(false);

			mKeepCountLabel.SetText(new string[]{DataManager.instance.sMagicPowderPoint.Value.ToString()});
			break;
		default:
			mCellBackground.spriteName = "ui_store_12";
			mBuyButtonSprite.spriteName = "ui_store_9";
			mBuyButton.normalSprite = "ui_store_9";
			mKeepCountLabel.gameObject.SetActive(false);
			mWatchAdButtonObject.SetActive(false);
			mBuyButtonObject.SetActive(true);
			// Every other cell maps to its index minus two, e.g. cell 3 shows the price of product
			// 1.
			mCostLabel.ForceText("" + Purchaser.Instance.Price((Purchaser.IAPProduct)(mCellIndex-2)));
			break;
		}
	}
	public void Refresh(int heroIndex) {
	}
	public void clickAdView() {
		AdsManager.Instance.ShowAd (OnAdsShowResultCallBack);
		// The time is stamped right after the ad is requested, and the callback measures elapsed
		// time from this stamp.
		DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
	}

	public void clickBuy(){
		switch(mCellIndex) {
		case 0:
		case 1:
			// The cell's store data is placed on the store manager before BuyProduct is called.
			HDStore.StoreManager.instance.mMagicStoneStoreData = mMagicStoneStoreData;
			Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)(mCellIndex+4));
			break;
		case 6:
			// Index 6 buys nothing here; its reward comes only through clickAdView.
			break;
		default:
			HDStore.StoreManager.instance.mMagicStoneStoreData = mMagicStoneStoreData;
			Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)(mCellIndex-2));
			break;
		}
	}
	private void OnAdsShowResultCallBack(bool finished) {
		// A result that arrives less than 5 seconds after the ad request counts as not finished,
		// so no powder is granted and the failure popup shows.
		if(Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 5) {
			Debug.Log("TelviNo Ad Abusing");
			finished = false;
		}
		if(finished) {
			DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("GetMagicPowderText"), 1), false, HDDefine.PopupAddType.Overlap);
			DataManager.instance.addMagicPowderPoint ( 1);
			mKeepCountLabel.SetText(new string[]{DataManager.instance.sMagicPowderPoint.Value.ToString()});
		}
		else {
			DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
		}
	}
}

public class MaxViewButtonScript : UIButton {
	public CombinationResultPopup mCombiPopup;

	protected override void OnInit() {
		base.OnInit ();
	
	}
	/// <summary>
	/// Holding the button turns the popup's max view on, and releasing it turns the view off again.
	/// </summary>
	protected override void OnPress (bool isPressed) {
		if (isPressed) {
			mCombiPopup.MaxView (true);
		} else {
			mCombiPopup.MaxView (false);
		}
	}
}
