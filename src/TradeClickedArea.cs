/*
 * Two areas with implicit values: MyOffers 0 and MyInventory 1.
 */
using UnityEngine;

public enum TradeClickedArea {
	MyOffers,
	MyInventory
}
