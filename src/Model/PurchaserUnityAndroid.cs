using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine.Purchasing;

namespace Model
{
	/// <summary>
	/// Google Play purchases: the receipt's purchase token is checked by the validation server,
	/// a verified purchase is granted once, confirmed, and reported consumed to the server.
	/// </summary>
	public class PurchaserUnityAndroid : PurchaserUnityIAP<IAPAndroidDesc>
	{
		// Browser Query is now: ?purchaseToken={value}&deviceId={deviceid}
		static string ValidationServer = "https://iap-validation.example/prod/iap/android";

		public PurchaserUnityAndroid()
		{
		}

		/// <summary>
		/// The purchase data inside the receipt's "Payload": Google's {"json", "signature"} wrapper
		/// is opened when present. Null when the receipt cannot be parsed.
		/// </summary>
		LitJson.JsonData getPurchaseData( PurchaseEventArgs purchase )
		{
			try
			{
				LitJson.JsonData receiptData = LitJson.JsonMapper.ToObject( purchase.purchasedProduct.receipt );
				LitJson.JsonData payload = LitJson.JsonMapper.ToObject( receiptData[ "Payload" ].ToString() );
				// If Payload wraps the data as a "json" string, the inner object is returned;
				// otherwise the payload itself is.
				if( payload.IsObject && payload.ContainsKey( "json" ) && payload[ "json" ].IsString )
				{
					return LitJson.JsonMapper.ToObject( payload[ "json" ].ToString() );
				}
				return payload;
			}
			catch
			{
				// Any parse failure, including a receipt without "Payload", ends up here.
				Debug.LogFormat( "Purchaser Error : {0} ", purchase.purchasedProduct.receipt );
				return null;
			}
		}

		protected override string GetStoreName()
		{
			return UnityEngine.Purchasing.GooglePlay.Name;
		}

		protected override bool handleValidationResult( HDModel.HDJson result, PurchaserUnityIAP<IAPAndroidDesc>.Transaction trans )
		{
			// Only status 1 counts as verified.
			if( !result.HasKey( "status" ) || result.GetInt32( "status" ) != 1 )
			{
				return false;
			}

			Purchaser.IAPProduct prod = m_productDesc.GetCode( trans.product.definition.id );
			// The order is: grant, then confirm to the store, then report the consume to the
			// server.
			if( PurchaseResult != null )
			{
				PurchaseResult( prod, true );
			}
			m_StoreController.ConfirmPendingPurchase( trans.product );
			WaitAndDo( makeConsumeRequestURL( trans.purchaseToken ) );
			return true;
		}

		protected override WWW makeConsumeRequestURL( string purchaseToken )
		{
			StringBuilder sb = new StringBuilder( ValidationServer );
			// The token and the device id are escaped so they fit in the query string.
			sb.AppendFormat( "/consume/?purchaseToken={0}", WWW.EscapeURL( purchaseToken ) );
			sb.AppendFormat( "&deviceId={0}", WWW.EscapeURL( DataManager.instance.UniqueID ) );
			return new WWW( sb.ToString() );
		}

		// URL + JSON
		protected override WWW makeValidationRequestURL( PurchaseEventArgs purchase )
		{
			LitJson.JsonData purchaseData = getPurchaseData( purchase );
			if( purchaseData == null )
			{
				// An unparsable receipt sends no validation request.
				return null;
			}

			int valCode;
			using( RandomNumberGenerator rng = RandomNumberGenerator.Create() )
			{
				byte[] randomBytes = new byte[4];
				rng.GetBytes( randomBytes );
				// The result is 0 to int.MaxValue - 1 and never negative. For example, 0xFFFFFFFF
				// % 2147483647 = 1.
				valCode = (int)( BitConverter.ToUInt32( randomBytes, 0 ) % int.MaxValue );
			}

			string purchaseToken = purchase.purchasedProduct.transactionID;
			// Falls back to the store's transactionID when the purchase data has no purchaseToken.
			if( purchaseData.IsObject && purchaseData.ContainsKey( "purchaseToken" ) )
			{
				purchaseToken = purchaseData[ "purchaseToken" ].ToString();
			}

			// The product is registered under the same token that is sent to the server, before
			// the request goes out.
			addInProgressProducts( purchaseToken, purchase.purchasedProduct, valCode );

			LitJson.JsonData jsonData = new LitJson.JsonData();
			jsonData[ "receipt" ] = purchaseData;
			jsonData[ "productId" ] = purchase.purchasedProduct.definition.storeSpecificId;
			jsonData[ "purchaseToken" ] = purchaseToken;
			jsonData[ "deviceId" ] = DataManager.instance.UniqueID;
			jsonData[ "validationCode" ] = valCode;
			jsonData[ "playtime" ] = DataManager.instance.sTotalPlayLongTime.Value;

			byte[] data = new UTF8Encoding().GetBytes( jsonData.ToJson() );

			Dictionary<string, string> header = new Dictionary<string, string>();
			header.Add( "Content-Type", "text/json" );
			// Content-Length is the UTF-8 byte count, not the string length.
			header.Add( "Content-Length", data.Length.ToString() );

			return new WWW( ValidationServer + "/validation", data, header );
		}
	}
}
