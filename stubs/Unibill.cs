// Stand-in for the Unibill in-app billing plug-in; billing is not rebuilt here. The biller reports ready,
// and every purchase is answered unpaid through onPurchaseFailed. Only a test's own call (CompletePurchase,
// visible to the tests alone) completes a purchase. Handlers of destroyed objects are skipped: the game
// subscribes at every start and never unsubscribes.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo ("Tests")]

namespace Unibill {
	public class PurchaseFailedEvent {
		public PurchaseFailedEvent (PurchasableItem item) { PurchasedItem = item; }
		public PurchasableItem PurchasedItem { get; private set; }
	}
}

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem {
	public PurchasableItem (string name) { this.name = name; }
	public string name { get; private set; }
}

public static class Unibiller {
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;

	public static void Initialise () {
		Raise (onBillerReady, UnibillState.SUCCESS);
	}

	public static void initiatePurchase (string purchasableId, string payload) {
		Debug.Log ("Unibill: no payment can be made here; " + purchasableId + " is not paid");
		Raise (onPurchaseFailed, new Unibill.PurchaseFailedEvent (new PurchasableItem (purchasableId)));
	}

	internal static void CompletePurchase (string purchasableId) {
		Raise (onPurchaseComplete, new PurchasableItem (purchasableId));
	}

	// handlers of objects destroyed since they subscribed are not called
	static void Raise<T> (Action<T> handlers, T arg) {
		if (handlers == null)
			return;
		foreach (Action<T> handler in handlers.GetInvocationList ()) {
			UnityEngine.Object owner = handler.Target as UnityEngine.Object;
			if (handler.Target is UnityEngine.Object && owner == null)
				continue;
			handler (arg);
		}
	}
}
