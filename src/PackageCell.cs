/*
 * Fills one shop package cell from ShopPopup's package rows and starts its in-app purchase. Init
 * selects a row list by index, sets the title from row 0, and joins the comment of every row with
 * newlines. It then branches on row 0's package number: 0 to 3 show the joined text in the comment
 * label, and anything above 3 is laid out as a hero package with ability lines and a portrait
 * drawn from hero job data. The same package number picks the product for both the price label in
 * Init and the BuyProduct call in ClickPaymentMoney, so Init must run before a click. One
 * StringBuilder is reused for all of the text building.
 */
using HDDefine;
using LanviRex;
using DormeBex;
using HDStore;
using HDStruct;
using HDTextLanguage;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PackageCell : MonoBehaviour
{
    public HDLabel mTitleLabel;
    public HDLabel mCommentLabel;
    public HDLabel mPaymentLabel;
    public HDLabel mHeroPackageLabel1;
    public HDLabel mHeroPackageLabel2;
    public UISprite mProductBack;
    public GameObject mBoxSprite;
    public UISprite mHeroSprite;
    public Transform CellTrans;
    /// <summary>
    /// Created on first use by Setting or Init and cleared before each reuse, so text from an
    /// earlier Init never carries into the next one.
    /// </summary>
    StringBuilder sb;
    ShopPopup mParent;
    /// <summary>
    /// Rows of one package taken from ShopPopup.vPackageDataList. Row 0 supplies the title, package
    /// number and give type, and every row adds one comment line.
    /// </summary>
    List<PackageStoreData> mPackageStoreData;
    /// <summary>
    /// Only makes sure the shared builder exists; index and heroIndex are not read.
    /// </summary>
    public void Setting(int index, int heroIndex)
    {
        if (sb == null)
            sb = new StringBuilder();
    }

    public void Init(int index, ShopPopup parent)
    {
        mParent = parent;

        if (sb == null)
            sb = new StringBuilder();

        // index must be valid for the parent's list, and the list it selects needs at least one
        // row, because row 0 is read below without a check.
        mPackageStoreData = mParent.vPackageDataList[index];

        sb.Remove(0, sb.Length);
        mTitleLabel.ForceText(TextManager.instance.GetText(mPackageStoreData[0].strTitle));

        for (int i = 0; i < mPackageStoreData.Count; ++i)
        {
            sb.Append(TextManager.instance.GetText(mPackageStoreData[i].strComment));
            // The newline goes only between comments, so three rows give "A\nB\nC" with no
            // trailing break.
            if (i != mPackageStoreData.Count - 1)
            {
                sb.Append("\n");
            }
        }
        // The portrait is hidden first and shown again only for hero packages, so a cell
        // initialized again for a beginner package keeps no old portrait.
        mHeroSprite.gameObject.SetActive(false);
        if (mPackageStoreData[0].nPackageNumber > 3)
        {
            mCommentLabel.gameObject.SetActive(false);
            mHeroPackageLabel1.gameObject.SetActive(true);
            mHeroPackageLabel2.gameObject.SetActive(true);
            mHeroSprite.gameObject.SetActive(true);
            // Package numbers above 3 map onto hero job data by subtracting 3; for example,
            // package 5 reads job entry 2.
            HeroJobLocalData data = DataManager.instance.mHeroJobData.GetData(mPackageStoreData[0].nPackageNumber - 3);
            // The joined comments go to the first hero label before the builder is cleared and
            // reused for the ability text.
            mHeroPackageLabel1.ForceText(sb.ToString());

            sb.Remove(0, sb.Length);
            // Each ability comment is a format string, filled with this job's value for ability
            // slot 0 or slot 1.
            sb.Append(string.Format(TextManager.instance.GetText(data.mAbility1Comment), DataManager.instance.GetPackageUIJobAbilityValue(data.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(TextManager.instance.GetText(data.mAbility2Comment), DataManager.instance.GetPackageUIJobAbilityValue(data.mIndex, 1)));
            // For mIndex below 24 the name is 21 + (nHeroSpriteIndex - 1) * 5 + 4, so sprite index
            // 2 gives "30". Otherwise it is 116 + nHeroSpriteIndex, so 3 gives "119".
            if(data.mIndex < 24)
            {
                mHeroSprite.spriteName = (21 + (data.nHeroSpriteIndex - 1) * 5 + 4).ToString();
            }else{
                mHeroSprite.spriteName = (116 + data.nHeroSpriteIndex).ToString();
            }
            mHeroPackageLabel2.text = sb.ToString();
        }
        else
        {
            mCommentLabel.ForceText(sb.ToString());
            mCommentLabel.gameObject.SetActive(true);
            mHeroPackageLabel1.gameObject.SetActive(false);
            mHeroPackageLabel2.gameObject.SetActive(false);
        }

        switch (mPackageStoreData[0].nPackageNumber)
        {
            case 0:
                mPaymentLabel.ForceText(Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_BEGINNER_01).ToString());
                mProductBack.spriteName = "ui_store_69";
                mBoxSprite.SetActive(false);
                break;
            case 1:
                mPaymentLabel.ForceText(Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_BEGINNER_02).ToString());
                mProductBack.spriteName = "ui_store_69";
                mBoxSprite.SetActive(false);
                break;
            case 2:
                mPaymentLabel.ForceText(Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_BEGINNER_03).ToString());
                mProductBack.spriteName = "ui_store_69";
                mBoxSprite.SetActive(false);
                break;
            case 3:
                mPaymentLabel.ForceText(Purchaser.Instance.Price(Purchaser.IAPProduct.PACKAGE_BEGINNER_04).ToString());
                mProductBack.spriteName = "ui_store_69";
                mBoxSprite.SetActive(false);
                break;
            default:
                // Every package number other than 0 to 3 takes its product from the give type; for
                // example, nGiveType 30 gives (IAPProduct)(30 - 28 + 11) = 13.
                mPaymentLabel.ForceText(Purchaser.Instance.Price((Purchaser.IAPProduct)(mPackageStoreData[0].nGiveType - 28 + 11)).ToString());
                mProductBack.spriteName = "ui_store_4";
                mBoxSprite.SetActive(false);
                break;
        }
    }
    public void Refresh(int heroIndex)
    {

    }
    public void ClickPaymentMoney()
    {

        // TouchBlock is turned on before the purchase request starts.
        DataManager.instance.TouchBlock(true, true);

        // This cell's rows are placed on the shared StoreManager before any BuyProduct call is
        // made.
        StoreManager.instance.mPackageStoreData = mPackageStoreData;

        switch (mPackageStoreData[0].nPackageNumber)
        {
            case 0:
                Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_BEGINNER_01);
                break;
            case 1:
                Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_BEGINNER_02);
                break;
            case 2:
                Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_BEGINNER_03);
                break;
            case 3:
                Purchaser.Instance.BuyProduct(Purchaser.IAPProduct.PACKAGE_BEGINNER_04);
                break;
            default:
                // Only packages outside 0 to 3 record their package number in
                // vPackageHeroBuyBackupList, and they do so before buying.
                DataManager.instance.vPackageHeroBuyBackupList.Add(mPackageStoreData[0].nPackageNumber);
                // This is the same arithmetic as the price in Init, written in a different order,
                // so the product bought matches the price shown.
                Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)(11 + mPackageStoreData[0].nGiveType - 28));
                break;
        }
    }
}
