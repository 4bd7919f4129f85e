/*
 * A hotbar tile that holds an item id; clicking it only writes a log message.
 */
using UnityEngine;

internal sealed class ItemTile : HotbarTile
{
	public int ItemId;

	public ItemTile()
	{
	}

	public override void OnClick()
	{
		Debug.Log("item was clicked");
	}
}
