/*
 * Connects Unibill purchase events to the game's store and player managers. Start caches the store
 * handler from Management, and Initialize must then be called to subscribe the handlers and start
 * Unibill. After that, Buy starts a purchase by item name. Completed and failed purchases map the
 * item name to a pack index from 0 to 5, credit candy only on success, and report the index
 * together with whether the map store panel is showing.
 */
using UnityEngine;

public class UnibillHandler : MonoBehaviour 
{
	public GameObject candyStoreMap;
	public GameObject candyStoreGame;

    /// <summary>
    /// Set in Start from Management.instance; both purchase callbacks read candyPackAmount and
    /// report their result through it.
    /// </summary>
    private StoreHandler store;
    // Use this for initialization
    void Start()
    {
        store = Management.instance.GetStoreManager();
    }

    // Update is called once per frame
    void Update () 
	{
	
	}

	/// <summary>
	/// Each call adds another subscription to each of the five events before starting Unibill.
	/// </summary>
	public void Initialize()
	{
		Debug.Log("starting unibill...");
		Unibiller.onBillerReady += OnUnibillLoaded;
		Unibiller.onPurchaseComplete += OnItemSuccessfullyPurchased;
		Unibiller.onPurchaseDeferred += OnPurchaseDeferred;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
		Unibiller.onPurchaseRefunded += OnItemRefunded;
		Unibiller.Initialise();
	}

	void OnUnibillLoaded (UnibillState state) 
	{
		if (state == UnibillState.SUCCESS) 
		{
			Debug.Log("Unibill loaded fine");
		}
		else if (state == UnibillState.SUCCESS_WITH_ERRORS)
		{
			Debug.Log("Unibill loaded with errors, works though");
		}
		else
		{
			Debug.Log("Unibill didn't load at all");
		}
	}

	void OnItemSuccessfullyPurchased(PurchasableItem itemPurchased) 
	{
		Debug.Log("Unibill purchase succeeded.");
        // Index stays 0 for an unknown name, so an unrecognized item credits no candy but is still
        // reported to the store as pack 0.
        int index = 0;
        // Names map to candyPackAmount slots in order, so "200 Candies" credits
        // candyPackAmount[2]. The credited amount comes from the store's array, not from the
        // number in the name.
        switch (itemPurchased.name)
        {
            case "20 Candies":
            Management.instance.GetPlayerManager().PurchaseCandy(store.candyPackAmount[0]);
            index = 0;
            break;

        case "100 Candies":
            Management.instance.GetPlayerManager().PurchaseCandy(store.candyPackAmount[1]);
            index = 1;
            break;

        case "200 Candies":
            Management.instance.GetPlayerManager().PurchaseCandy(store.candyPackAmount[2]);
            index = 2;
            break;

        case "1000 Candies":
            Management.instance.GetPlayerManager().PurchaseCandy(store.candyPackAmount[3]);
            index = 3;
            break;

        case "4000 Candies":
            Management.instance.GetPlayerManager().PurchaseCandy(store.candyPackAmount[4]);
            index = 4;
            break;

        case "10000 Candies":
            Management.instance.GetPlayerManager().PurchaseCandy(store.candyPackAmount[5]);
            index = 5;
            break;

        default:
            Debug.Log("couldn't find item description in unibill handler.");
            break;
        }
        // Runs after any crediting and passes the map-panel check alongside the pack index.
        store.OnPurchaseSuccess(AreWeInMap(), index);
    }

    void OnPurchaseFailed(Unibill.PurchaseFailedEvent failureData)
    {
        Debug.Log("Unibill purchase failed.");
        // Same name-to-index mapping as the success path, but nothing is credited; unknown names
        // also report index 0.
        int index = 0;
        switch(failureData.PurchasedItem.name)
        {
            case "20 Candies":
            index = 0;
            break;

            case "100 Candies":
            index = 1;
            break;

            case "200 Candies":
            index = 2;
            break;

            case "1000 Candies":
            index = 3;
            break;

            case "4000 Candies":
            index = 4;
            break;

            case "10000 Candies":
            index = 5;
            break;

            default:
            Debug.Log("couldn't find item description in unibill handler.");
            break;
        }
        store.OnPurchaseFailure(AreWeInMap(),index);
     
    }

    void OnPurchaseDeferred (PurchasableItem item) 
	{
		
	}

	void OnItemRefunded (PurchasableItem item) 
	{
	}

	public void Buy(string itemName)
	{
		Debug.Log("attempting to buy");
		Unibiller.initiatePurchase(itemName, string.Empty);
	}

    public bool AreWeInMap()
    {
        // True only when the map store is active and the in-game store is not; if both are active
        // it returns false.
        return (candyStoreMap.activeSelf) && (!candyStoreGame.activeSelf);
    }
}
