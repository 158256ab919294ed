// Stands in for the Sony PlayStation NP toolkit (Sony.NP): commerce, ticketing, user and OAuth types.
// There is no PlayStation device and no signed-in user here: every request is refused with
// ErrorCode.NotSignedIn (also kept as the last error), no event follows, and the getters return empty data.
using System;

namespace Sony.NP
{
	public enum ErrorCode
	{
		NP_OK = 0,
		Success = 0,
		InvalidParameter,
		ExSessionExpired,
		INSUFFICIENT_CONTENT_ID_LENGTH,
		NotSignedIn,
	}

	public class ResultCode
	{
		public string className;
		public ErrorCode lastError;
		public int lastErrorSCE;
	}

	public static class User
	{
		public class UserProfile { }
	}

	public static class OAuth
	{
		public class AuthorizationCode
		{
			public int issurId;
			public byte[] data;
		}
	}

	public static class Commerce
	{
		public enum StoreIconPosition { RIGHT }

		public class CommerceCategoryInfo
		{
			public string categoryId, categoryName;
			public int countOfProducts, countOfSubCategories;
		}
		public class CommerceProductInfo
		{
			public string productId, price;
		}
		public class CommerceProductInfoDetailed
		{
			public string productId, productName, price, longDescription, legalDescription, skuId;
		}
		public class CommerceEntitlement
		{
			public string id;
			public int remainingCount;
		}

		public static event Action<Messages.PluginMessage> OnError, OnSessionCreated, OnSessionAborted, OnGotCategoryInfo,
			OnGotProductList, OnGotProductInfo, OnCheckoutStarted, OnCheckoutFinished, OnGotEntitlementList, OnConsumedEntitlement;

		static ErrorCode s_LastError = ErrorCode.NP_OK;
		static ErrorCode Refuse() { return s_LastError = ErrorCode.NotSignedIn; }

		public static bool IsBusy() { return false; }
		public static ErrorCode CreateSession() { return Refuse(); }
		public static ErrorCode Checkout(string[] productSkuIDs) { return Refuse(); }
		public static ErrorCode RequestCategoryInfo(string categoryId) { return Refuse(); }
		public static ErrorCode RequestProductList(string categoryId) { return Refuse(); }
		public static ErrorCode RequestDetailedProductInfo(string productId) { return Refuse(); }
		public static ErrorCode RequestEntitlementList() { return Refuse(); }
		public static ErrorCode ConsumeEntitlement(string entitlementId, int count) { return Refuse(); }
		public static void GetLastError(out ResultCode result)
		{
			result = new ResultCode { className = "Commerce", lastError = s_LastError };
		}

		public static CommerceCategoryInfo GetCategoryInfo() { return new CommerceCategoryInfo(); }
		public static CommerceCategoryInfo GetSubCategoryInfo(int index) { return new CommerceCategoryInfo(); }
		public static CommerceProductInfo[] GetProductList() { return new CommerceProductInfo[0]; }
		public static CommerceProductInfoDetailed GetDetailedProductInfo() { return new CommerceProductInfoDetailed(); }
		public static CommerceEntitlement[] GetEntitlementList() { return new CommerceEntitlement[0]; }

		// No device: there is no store icon to show or hide.
		public static void ShowStoreIcon(StoreIconPosition position) { }
		public static void HideStoreIcon() { }
	}

	public static class Ticketing
	{
		public class Ticket
		{
			public int dataSize;
		}
		public class TicketInfo
		{
			public int issuerID, subjectAge, contentRating;
			public long issuedDate, expireDate;
			public ulong subjectAccountID;
			public string subjectOnlineID, serviceID, subjectDomain, countryCode, languageCode;
			public bool chatDisabled;
		}
		public class TicketEntitlement
		{
			public enum Type { Consumable }
			public string id;
			public Type type;
			public int remainingCount;
		}

		public static event Action<Messages.PluginMessage> OnGotTicket, OnError;

		static ErrorCode s_LastError = ErrorCode.NP_OK;

		public static ErrorCode RequestTicket() { return s_LastError = ErrorCode.NotSignedIn; }
		public static void GetLastError(out ResultCode result)
		{
			result = new ResultCode { className = "Ticketing", lastError = s_LastError };
		}
		public static Ticket GetTicket() { return new Ticket(); }
		public static TicketInfo GetTicketInfo(Ticket ticket) { return new TicketInfo(); }
		public static TicketEntitlement[] GetTicketEntitlements(Ticket ticket) { return new TicketEntitlement[0]; }
	}
}

namespace Sony.NP.Messages
{
	// A message from the toolkit: its type and raw payload.
	public class PluginMessage
	{
		public int type;
		public int dataSize;
		public IntPtr data;
		public string Text;
	}
}
