/*
 * Toggles the assigned inventory window open or closed when clicked.
 */
using UnityEngine;

public class InventoryButton : MonoBehaviour
{
	[SerializeField] private InventoryBox _inventory;

	public void Click()
	{
		_inventory.IsOpen = !_inventory.IsOpen;
	}
}
