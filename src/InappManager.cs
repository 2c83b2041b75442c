using System;
using UnityEngine.Purchasing;

/// <summary>
/// The game's billing over Unity IAP: declares the Inapps skus, starts purchases and hands every
/// completed one to OnPurchase. The store is initialised when Instance is first used.
/// </summary>
internal class InappManager : IStoreListener
{
	private static InappManager _instance;
	private static IStoreController _controller;

	/// <summary>
	/// A completed purchase: the product with its receipt, and its sku.
	/// </summary>
	public event Action<Product, string> OnPurchase;

	/// <summary>
	/// Set by the loader; builds that are not for publishing log the store's answers.
	/// </summary>
	public bool IsPublish { get; set; }

	public static InappManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new InappManager();
				_instance.Init();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The initialised store, or null while it has not answered.
	/// </summary>
	public static IStoreController InApp
	{
		get { return _controller; }
	}

	private void Init()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (Inapps sku in Enum.GetValues(typeof(Inapps)))
		{
			// last only marks the end of the list.
			if (sku != Inapps.last)
			{
				builder.AddProduct(sku.ToString(), GetProductType(sku));
			}
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// The coffee cup is a monthly subscription; the auction chest and a personage are bought once
	/// and kept; crystals, mana and hearts are used up.
	/// </summary>
	private static ProductType GetProductType(Inapps sku)
	{
		switch (sku)
		{
			case Inapps.cup_of_coffee:
				return ProductType.Subscription;
			case Inapps.chest_auction:
			case Inapps.astrologer:
				return ProductType.NonConsumable;
			default:
				return ProductType.Consumable;
		}
	}

	private static Product GetProduct(string sku)
	{
		return _controller != null ? _controller.products.WithID(sku) : null;
	}

	public static void DoPurchase(string sku)
	{
		if (_controller == null)
		{
			Helper.LogError("Store is not initialized, can't buy " + sku);
			return;
		}
		_controller.InitiatePurchase(sku);
	}

	/// <summary>
	/// The store's localized price, or an empty string while the store has not answered.
	/// </summary>
	public static string GetPrice(string sku)
	{
		var product = GetProduct(sku);
		return product != null ? product.metadata.localizedPriceString : string.Empty;
	}

	/// <summary>
	/// The subscription read from the product's receipt; null without a receipt or when the receipt
	/// can't be read.
	/// </summary>
	public SubscriptionInfo GetSubscription(string sku)
	{
		var product = GetProduct(sku);
		if (product == null || !product.hasReceipt)
		{
			return null;
		}
		try
		{
			return new SubscriptionManager(product, null).getSubscriptionInfo();
		}
		catch (Exception e)
		{
			Helper.LogError("Can't read subscription " + sku + ": " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// The auction chest is owned once its purchase has a receipt.
	/// </summary>
	public static bool HaveAucChest()
	{
		var product = GetProduct(Inapps.chest_auction.ToString());
		return product != null && product.hasReceipt;
	}

	/// <summary>
	/// The coffee cup counts only while its subscription runs.
	/// </summary>
	public static bool HaveCoffeeCup()
	{
		if (_instance == null)
		{
			return false;
		}
		var cup = _instance.GetSubscription(Inapps.cup_of_coffee.ToString());
		return cup != null && cup.isSubscribed() == Result.True;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_controller = controller;
		if (!IsPublish)
		{
			Helper.Log("Store initialized: " + controller.products.all.Length + " products");
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Helper.LogError("Store initialization failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		var product = e.purchasedProduct;
		if (!IsPublish)
		{
			Helper.Log("Purchase: " + product.definition.id);
		}
		if (OnPurchase != null)
		{
			OnPurchase(product, product.definition.id);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Helper.LogWarning("Purchase failed: " + (product != null ? product.definition.id : "?") + " " + reason);
	}
}
