/*
 * Routes in-app purchases from the game to a platform worker and keeps itself reachable as a
 * static singleton. Awake publishes the instance, Start creates the Android worker and hands it
 * the store manager's purchase callback, and LateUpdate pumps that worker each frame. Price and
 * BuyProduct forward to the worker and fall back quietly while it is null, which is the case until
 * Start has run. The nested abstract class holds one shared table that pairs each product enum
 * value with its store product code string.
 */
using UnityEngine;

using HDDefine;

/// <summary>
/// IAP管理クラス
/// </summary>
public class Purchaser : MonoBehaviour
{
    /// <summary>
    /// アプリケーションプロダクト定義のスーパークラス
    /// </summary>
    /// プロダクトIDとアプリケーション内プロダクト定義のマップ作成
    public abstract class IAPProductDesc
    {
        /// <summary>
        /// アプリケーション内定義のプロダクトと共通定義XMLのプロダクトを関連付ける｡
        /// </summary>
        protected static HDModel.PairSet<IAPProduct, string> pairSet;
        /// <summary>
        /// Runs once before the first use of the class, so every subclass shares the same pairSet
        /// when it implements the GetCode lookups in both directions.
        /// </summary>
        static IAPProductDesc()
        {
            pairSet = new HDModel.PairSet<IAPProduct, string>();

            /// <summary>
            /// 購入
            /// </summary>
            /// 宝石購入
            pairSet.Add(IAPProduct.GEM_01, "psg.premium.gem.01");
            pairSet.Add(IAPProduct.GEM_02, "psg.premium.gem.02");
            pairSet.Add(IAPProduct.GEM_03, "psg.premium.gem.03");
            pairSet.Add(IAPProduct.GEM_04, "psg.premium.gem.04");
            pairSet.Add(IAPProduct.GEM_EVENT_01, "psg.premium.gem.event.01");
            pairSet.Add(IAPProduct.GEM_EVENT_02, "psg.premium.gem.event.02");

            ///パック
            pairSet.Add(IAPProduct.PACKAGE_BEGINNER_01, "psg.premium.package.beginner.01");
            pairSet.Add(IAPProduct.PACKAGE_BEGINNER_02, "psg.premium.package.beginner.02");
            pairSet.Add(IAPProduct.PACKAGE_BEGINNER_03, "psg.premium.package.beginner.03");
            pairSet.Add(IAPProduct.PACKAGE_BEGINNER_04, "psg.premium.package.beginner.04");
            // The auto item is paired here even though its code lacks the package prefix.
            pairSet.Add(IAPProduct.AUTO_ITEM, "psg.premium.auto.item");
            pairSet.Add(IAPProduct.PACKAGE_HERO_01, "psg.premium.package.hero.01");
            pairSet.Add(IAPProduct.PACKAGE_HERO_02, "psg.premium.package.hero.02");
            pairSet.Add(IAPProduct.PACKAGE_HERO_03, "psg.premium.package.hero.03");
            pairSet.Add(IAPProduct.PACKAGE_HERO_04, "psg.premium.package.hero.04");
            pairSet.Add(IAPProduct.PACKAGE_HERO_MASTER, "psg.premium.package.hero.master");
        }

        /// <summary>
        /// プロダクトに対応するコードを取得する｡
        /// </summary>
        public abstract string GetCode(IAPProduct product);

        /// <summary>
        /// コードに対応するプロダクトを取得する｡
        /// </summary>
        public abstract IAPProduct GetCode(string product);
    }

    /// <summary>
    /// IAPアイテム
    /// </summary>
    public enum IAPProduct
    {
        //購入
        GEM_01,
        GEM_02,
        GEM_03,
        GEM_04,
        GEM_EVENT_01,
        GEM_EVENT_02,

        //商品パック
        PACKAGE_BEGINNER_01,
        PACKAGE_BEGINNER_02,
        PACKAGE_BEGINNER_03,
        PACKAGE_BEGINNER_04,
        AUTO_ITEM,
        /// <summary>
        /// The hero entries run backwards from their order in pairSet, which is harmless because
        /// lookups go through pairSet and not through the enum's integer values.
        /// </summary>
        PACKAGE_HERO_MASTER,
        PACKAGE_HERO_04,
        PACKAGE_HERO_03,
        PACKAGE_HERO_02,
        PACKAGE_HERO_01,

        /// <summary>
        /// Serves as a count of the real products and has no store code in pairSet.
        /// </summary>
        NUMBER_OF_PRODUCTS,
    }

    /// <summary>
    /// 購入処理の終了
    /// </summary>
    /// <param name="product">成功した場合のプロダクト</param>
    /// <param name="succeed">成功、失敗</param>
    public delegate void PurchaseResultDelegator(IAPProduct product, bool succeed);

    /// <summary>
    /// プラットフォーム毎のIAP実装.
    /// </summary>
    private PurchaserWorker m_worker;

    /// <summary>
    /// 自分のインスタンス.
    /// </summary>
    public static Purchaser s_instance = null;
    /// <summary>
    /// 自分のインスタンスのゲッター.
    /// </summary>
    /// <value>自分のインスタンス.</value>
    public static Purchaser Instance
    {
        get
        {
            return s_instance;
        }
    }

    private void Awake()
    {
        // Awake runs before any Start, so other objects can reach Instance from their own Start;
        // if several copies exist, the last one to wake replaces the earlier ones.
        s_instance = this;
    }

    /// <summary>
    /// プラットフォームに合わせたIAP実装を実行する.
    /// </summary>
    void Start()
    {
        // The worker is always the Android one, whatever the build platform.
        m_worker = new Model.PurchaserUnityAndroid();
        // Requires StoreManager.instance to exist by the time this Start runs, since that is where
        // purchase results are sent.
        m_worker.SetPurchaseCallback(HDStore.StoreManager.instance.PurchaseDelegator);
    }

    void LateUpdate()
    {
        if (m_worker != null)
        {
            m_worker.Update();
        }
    }

    /// <summary>
    /// 各プロダクト毎の価格文字列取得.
    /// </summary>
    /// <returns>プロダクト毎の価格文字列</returns>
    public string Price(IAPProduct item)
    {
        if (m_worker != null)
        {
            return m_worker.Price(item);
        }
        // Shown as the price until Start has created the worker.
        return "-";
    }

    /// <summary>
    /// プロダクトを購入する.
    /// </summary>
    /// <param name="product">購入するプロダクト.</param>
    public void BuyProduct(IAPProduct product)
    {
        // Both busy flags are raised before the worker is called, whether or not a worker exists
        // yet.
        HDStore.StoreManager.instance.m_bNowBuyFlag = true;
        DataManager.instance.misPurchasing = true;
        if (m_worker != null)
        {
            m_worker.BuyProduct(product);
        }
    }
}
