using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Model
{
	/// <summary>
	/// In-app purchases through Unity IAP. Every product of Purchaser.IAPProduct is registered under
	/// the store's code from T. A bought product is held pending while the validation server checks
	/// its receipt; the store-specific subclass reads the server's answer, grants through
	/// PurchaseResult and confirms the purchase. Failures report (product, false).
	/// </summary>
	public abstract class PurchaserUnityIAP<T> : PurchaserWorker, IStoreListener where T : Purchaser.IAPProductDesc, new()
	{
		/// <summary>
		/// A purchase waiting for its validation answer.
		/// </summary>
		public class Transaction
		{
			public string purchaseToken;
			public Product product;
			public int validationCode;
			public WWW request;
			public float startTime;
		}

		// Seconds a validation request may take before the purchase is reported failed.
		const float ValidationTimeout = 30f;

		protected IStoreController m_StoreController;
		protected IExtensionProvider m_StoreExtensionProvider;
		protected T m_productDesc;
		protected Purchaser.PurchaseResultDelegator PurchaseResult;

		Dictionary<string, Transaction> m_inProgressProducts = new Dictionary<string, Transaction>();
		List<WWW> m_waitRequests = new List<WWW>();

		protected PurchaserUnityIAP()
		{
			m_productDesc = new T();
			InitializePurchasing();
		}

		protected abstract string GetStoreName();

		/// <summary>
		/// Reads the validation server's answer for the transaction; true when it was accepted.
		/// </summary>
		protected abstract bool handleValidationResult(HDModel.HDJson result, Transaction trans);

		protected abstract WWW makeConsumeRequestURL(string purchaseToken);

		/// <summary>
		/// Builds the validation request and registers the purchase with addInProgressProducts.
		/// </summary>
		protected abstract WWW makeValidationRequestURL(PurchaseEventArgs purchase);

		public bool IsInitialized()
		{
			return m_StoreController != null;
		}

		void InitializePurchasing()
		{
			if (IsInitialized())
				return;

			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			string storeName = GetStoreName();
			for (int i = 0; i < (int)Purchaser.IAPProduct.NUMBER_OF_PRODUCTS; i++)
			{
				string code = m_productDesc.GetCode((Purchaser.IAPProduct)i);
				builder.AddProduct(code, UnityEngine.Purchasing.ProductType.Consumable, new IDs { { code, storeName } });
			}
			UnityPurchasing.Initialize(this, builder);
		}

		public override void SetPurchaseCallback(Purchaser.PurchaseResultDelegator callback)
		{
			PurchaseResult = callback;
		}

		public override string Price(Purchaser.IAPProduct item)
		{
			if (!IsInitialized())
				return "-";
			Product product = m_StoreController.products.WithID(m_productDesc.GetCode(item));
			if (product == null || product.metadata == null || string.IsNullOrEmpty(product.metadata.localizedPriceString))
				return "-";
			return product.metadata.localizedPriceString;
		}

		public override void BuyProduct(Purchaser.IAPProduct product)
		{
			if (!IsInitialized())
			{
				Debug.Log("Purchaser : BuyProduct FAIL. Not initialized.");
				reportFailure(product);
				return;
			}

			Product storeProduct = m_StoreController.products.WithID(m_productDesc.GetCode(product));
			if (storeProduct == null || !storeProduct.availableToPurchase)
			{
				Debug.Log("Purchaser : BuyProduct FAIL. Not purchasing product, either is not found or is not available for purchase");
				reportFailure(product);
				return;
			}

			Debug.Log(string.Format("Purchaser : Purchasing product asychronously: '{0}'", storeProduct.definition.id));
			m_StoreController.InitiatePurchase(storeProduct);
		}

		void reportFailure(Purchaser.IAPProduct product)
		{
			if (PurchaseResult != null)
				PurchaseResult(product, false);
		}

		Purchaser.IAPProduct productOf(Product product)
		{
			if (product != null && product.definition != null)
			{
				try
				{
					return m_productDesc.GetCode(product.definition.id);
				}
				catch (KeyNotFoundException)
				{
				}
			}
			// Not one of ours: the count member stands for "no product".
			return Purchaser.IAPProduct.NUMBER_OF_PRODUCTS;
		}

		/// <summary>
		/// Registers a purchase whose validation request is about to be sent.
		/// </summary>
		protected void addInProgressProducts(string purchaseToken, Product product, int validationCode)
		{
			Transaction trans = new Transaction();
			trans.purchaseToken = purchaseToken;
			trans.product = product;
			trans.validationCode = validationCode;
			trans.startTime = Time.realtimeSinceStartup;
			m_inProgressProducts[purchaseToken] = trans;
		}

		/// <summary>
		/// Keeps a fire-and-forget request (such as a consume) until it is done, then logs its
		/// error if it had one.
		/// </summary>
		protected void WaitAndDo(WWW request)
		{
			if (request != null)
				m_waitRequests.Add(request);
		}

		public override void Update()
		{
			if (m_inProgressProducts.Count > 0)
			{
				List<Transaction> transactions = new List<Transaction>(m_inProgressProducts.Values);
				for (int i = 0; i < transactions.Count; i++)
				{
					Transaction trans = transactions[i];
					if (trans.request == null)
						continue;

					if (!trans.request.isDone)
					{
						if (Time.realtimeSinceStartup - trans.startTime < ValidationTimeout)
							continue;
						Debug.Log(string.Format("Purchaser : validation timed out ({0})", trans.purchaseToken));
						m_inProgressProducts.Remove(trans.purchaseToken);
						reportFailure(productOf(trans.product));
						continue;
					}

					m_inProgressProducts.Remove(trans.purchaseToken);

					bool accepted = false;
					if (string.IsNullOrEmpty(trans.request.error))
					{
						HDModel.HDJson result = HDModel.HDJson.ParseJson(trans.request.text);
						// An answer that names another validation code belongs to another request.
						if (!result.HasKey("validationCode") || result.GetInt32("validationCode") == trans.validationCode)
						{
							try
							{
								accepted = handleValidationResult(result, trans);
							}
							catch (Exception e)
							{
								Debug.Log(string.Format("Purchaser Error : {0}", e));
							}
						}
					}
					else
					{
						Debug.Log(string.Format("Purchaser : validation error {0}", trans.request.error));
					}

					// Not accepted: nothing is granted and the purchase stays pending in the store.
					if (!accepted)
						reportFailure(productOf(trans.product));
				}
			}

			for (int i = m_waitRequests.Count - 1; i >= 0; i--)
			{
				WWW request = m_waitRequests[i];
				if (!request.isDone)
					continue;
				if (!string.IsNullOrEmpty(request.error))
					Debug.Log(string.Format("Purchaser : request error {0}", request.error));
				m_waitRequests.RemoveAt(i);
			}
		}

		//
		// IStoreListener
		//
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("Purchaser : OnInitialized: PASS");
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("Purchaser : OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			Debug.Log(string.Format("Purchaser : ProcessPurchase: '{0}'", args.purchasedProduct.definition.id));

			WWW request = null;
			try
			{
				request = makeValidationRequestURL(args);
			}
			catch (Exception e)
			{
				Debug.Log(string.Format("Purchaser Error : {0}", e));
			}

			if (request == null)
			{
				// The receipt could not be sent for validation: nothing is granted.
				reportFailure(productOf(args.purchasedProduct));
				return PurchaseProcessingResult.Pending;
			}

			Transaction trans = null;
			foreach (Transaction t in m_inProgressProducts.Values)
			{
				if (t.product == args.purchasedProduct && t.request == null)
				{
					trans = t;
					break;
				}
			}
			if (trans == null)
			{
				addInProgressProducts(args.purchasedProduct.transactionID ?? string.Empty, args.purchasedProduct, 0);
				trans = m_inProgressProducts[args.purchasedProduct.transactionID ?? string.Empty];
			}
			trans.request = request;
			trans.startTime = Time.realtimeSinceStartup;

			// Held pending until the validation answer confirms it.
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log(string.Format("Purchaser : OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
				product != null && product.definition != null ? product.definition.storeSpecificId : string.Empty, failureReason));
			reportFailure(productOf(product));
		}
	}
}
