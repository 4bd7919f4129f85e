/*
 * Links an interactable object to a server-side shop over RPC. The right-click Shop option asks
 * the server to open the shop, and the server's reply carries the shop data that opens the
 * ShopBox. Buy, sell and close requests go back through the same network view.
 */
using UnityEngine;
using Lidgren.Network;
using PNet;
using LoE.Shared;
using LoE.Data;

public class ShopBehaviour : MonoBehaviour
{
	public GameObject actor;
	public PNetU.NetworkView NetView;

	Shop _shop;

	void Awake()
	{
		RightInteractBehaviour r = GetComponent<RightInteractBehaviour>();

		if (r)
		{
			r.AddMenuOption(new InteractActionReturn[] {
				new InteractActionReturn()
				{
					Title = "Shop",
					OnClick = OnClick
				}
			});
		}
		actor = gameObject;
	}

	void Start()
	{
		NetView.SubscribeMarkedRPCsOnComponent(this);
		// RPC ids 22 and 23 match the ones OnClick and CloseShop send to the server to request
		// opening and closing.
		NetView.SubscribeToRPC(22, RPCBeginShop, true);
		NetView.SubscribeToRPC(23, RPCEndShop, true);
	}

	void OnClick()
	{
		NetView.RPC(22, RPCMode.Server);
	}

	public void BuyItem(InventoryItem item)
	{
		NetView.RPC(NetworkRPC.SHOP_BUY, item);
	}

	public void Sellitem(InventoryItem item)
	{
		NetView.RPC(NetworkRPC.SHOP_SELL, item);
	}

	public void CloseShop()
	{
		NetView.RPC(23, RPCMode.Server);
	}	

	public void BeginShop()
	{
		if (_shop == null)
		{	
			Debug.LogWarning("shop tried to start, but we have no _shop");
			return;
		}

		ShopBox.Instance.BeginShop(this);
	}

	[RpcAttribute(22)]
	void RPCBeginShop(NetIncomingMessage msg)
	{
		_shop = new Shop();
		_shop.OnDeserialize(msg);

		BeginShop();
	}

	void RPCEndShop(NetIncomingMessage msg)
	{
		ShopBox.Instance.EndShop();
	}

	public Shop Shop { get { return _shop; } }
}
