/*
 * Transaction kinds; None is last, so default(TransactionMode) is Buy.
 */
using UnityEngine;

public enum TransactionMode {
	Buy,
	Sell,
	None
}
