/*
 * Handles App Store purchases on top of PurchaserUnityIAP. For validation, it POSTs the receipt
 * payload as JSON. An MD5 hex hash of that payload serves as the purchase token, and a random
 * validation code goes with it; both are registered with the product before sending.
 * handleValidationResult reports each unconsumed in_app entry once through PurchaseResult and
 * requests its consumption. It then confirms the pending purchase.
 */
using UnityEngine;
using System;

using UnityEngine.Purchasing;
using System.IO;
using LitJson;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography; //MD5
namespace Model
{
	public class PurchaserUnityIOS : PurchaserUnityIAP<IAPIOSDesc>
	{
		// Browser Query is now: ?purchaseToken={value}&deviceId={deviceid}
		static string ValidationServer = "https://iap-validation.example/prod/iap/ios";

		/// <summary>
		/// Purchase ids already reported by this instance, so a repeated entry in a later response
		/// is not reported again; it is kept in memory only.
		/// </summary>
		BetterList<string> m_consumedCache = new BetterList<string>();

		public PurchaserUnityIOS()
		{
		}

		LitJson.JsonData getReceipt( PurchaseEventArgs purchase )
		{
			try
			{
				// The receipt is JSON whose "Payload" field is itself parsed as JSON; any parse
				// failure logs the receipt and returns null.
				LitJson.JsonData receiptData = LitJson.JsonMapper.ToObject( purchase.purchasedProduct.receipt );
				return LitJson.JsonMapper.ToObject( receiptData[ "Payload" ].ToString() );
			}
			catch
			{
				Debug.LogFormat( "Purchaser Error : {0} ", purchase.purchasedProduct.receipt );
				return null;
			}
		}

		static string GetMd5Hash( MD5 md5Hash, string input )
		{
			// byte array representation of that string
			byte[] encodedPassword = md5Hash.ComputeHash( Encoding.UTF8.GetBytes( input ) );

			// need to convert byte array back to string
			StringBuilder encoded = new StringBuilder();
			// Two lowercase hex digits per byte, so MD5's 16 bytes become 32 characters.
			for( int i = 0; i < encodedPassword.Length; i++ )
				encoded.Append( encodedPassword[i].ToString( "x2" ) );
			return encoded.ToString();
		}
		protected override string GetStoreName()
		{
			return UnityEngine.Purchasing.AppleAppStore.Name;
		}

		protected override bool handleValidationResult( HDModel.HDJson result, PurchaserUnityIAP<IAPIOSDesc>.Transaction trans )
		{
			// Only status 1 counts as valid; any other status returns false without confirming the
			// purchase.
			if( result.GetInt32( "status" ) == 1 )
			{
				if( !result.HasKey( "in_app" ) )
				{
					Debug.Log( "Purchaser error : result not contains \"in_app\"" );
					return false;
				}

				string purchaseToken = result.GetString( "purchaseToken" );

				BetterList<object> consumeIDList = result.GetList( "in_app" );
				for( int i = 0; i < consumeIDList.size; ++i )
				{
					try
					{
						HDModel.HDJson consumeID = consumeIDList[i] as HDModel.HDJson;
						// Entries with consumption 0 are unconsumed; an exception in one entry is
						// logged and the loop moves on.
						if( consumeID.GetInt32( "consumption" ) == 0 )
						{
							var purchase_id = consumeID.GetString( "purchase_id" );
							if( !m_consumedCache.Contains( purchase_id ) )
							{
								var prod = m_productDesc.GetCode( consumeID.GetString( "product_id" ) );
								if( PurchaseResult != null )
								{
									PurchaseResult( prod, true );
								}
								m_consumedCache.Add( purchase_id );
								WaitAndDo( makeConsumeRequestURL( purchase_id ) );
							}
						}
					}
					catch( Exception e )
					{
						Debug.LogFormat( "Purchaser Error : {0}", e.ToString() );
					}
				}
				// Runs after the loop, even if some entries threw.
				m_StoreController.ConfirmPendingPurchase( trans.product );
				return true;
			}
			return false;
		}

		protected override WWW makeConsumeRequestURL( string purchaseToken )
		{
			StringBuilder sb = new StringBuilder( ValidationServer );
			sb.AppendFormat( "{0}/consume/?purchaseToken={1}", ValidationServer, purchaseToken );
			sb.AppendFormat( "&deviceId={0}", DataManager.instance.UniqueID );
			return new WWW( sb.ToString() );
		}

		// URL + JSON
		protected override WWW makeValidationRequestURL( PurchaseEventArgs purchase )
		{
			int valCode;
			using( RandomNumberGenerator rng = RandomNumberGenerator.Create() )
			{
				byte[] randomBytes = new byte[4];
				rng.GetBytes( randomBytes );
				// The modulo keeps the result within 0 to int.MaxValue - 1, so the cast gives a
				// non-negative value; e.g. 4294967295 % 2147483647 = 1.
				valCode = (int)( BitConverter.ToUInt32( randomBytes, 0 ) % int.MaxValue );
			}

			LitJson.JsonData serviceData = getReceipt( purchase );

			string hashString = string.Empty;

			using( MD5 md5Hash = MD5.Create() )
			{
				hashString = GetMd5Hash( md5Hash, serviceData.ToString() );
			}

			// The product is recorded under the hash and code before the request is built.
			addInProgressProducts( hashString, purchase.purchasedProduct, valCode );

			LitJson.JsonData jsonData = new LitJson.JsonData();
			jsonData[ "receipt" ] = serviceData;
			jsonData[ "purchaseToken" ] = hashString;
			jsonData[ "deviceId" ] = DataManager.instance.UniqueID;
			jsonData[ "validationCode" ] = valCode;
			jsonData[ "playtime" ] = DataManager.instance.sTotalPlayLongTime.Value;

			string JOSNtoString = jsonData.ToJson();

			//Convert String To Byte
			var encoding = new System.Text.UTF8Encoding();
			byte[] data = encoding.GetBytes( JOSNtoString );

			//Post
			Dictionary<string, string> header = new Dictionary<string, string>();
			header.Add( "Content-Type", "text/json" );
			// Content-Length is the UTF-8 byte count, which can exceed the string length for
			// non-ASCII text.
			header.Add( "Content-Length", data.Length.ToString() );

			return new WWW( ValidationServer + "/validation", data, header );
		}
	}
}
