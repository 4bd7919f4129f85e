/*
 * Keeps a client-side copy of a networked character's inventory, worn items and bits, which change
 * only when server RPCs arrive. The code changes them by sending requests back to the server. On
 * the owned view it registers chat commands that build those requests, and when a snapshot arrives
 * it publishes itself through static fields. On other views it asks the server for the worn list
 * once creation finishes. Wear changes are raised through ItemWorn with an item ID and a slot.
 * Static properties load the shared item icon atlas on first use and cache it.
 */
using System;
using System.Linq;
using CGS.Common;
using Lidgren.Network;
using LoE.Data;
using LoE.Shared;
using PNet;
using PNetU;
using UnityEngine;

public class InventoryBehaviour : NetBehaviour
{
	#region Private fields

	/// <summary>
	/// Static, so every instance shares one loaded texture and one generated atlas.
	/// </summary>
	private static Texture _itemAtlas;
	private static dfAtlas _dfItemAtlas;

	public NetworkView myNetView;

	/// <summary>
	/// Preallocated with 256 item slots and 32 worn slots, so commands and RPCs can index into it
	/// before the first snapshot fills this same object.
	/// </summary>
	private Inventory inventory = new Inventory
	{
		Items = new InventoryItem[256],
		WornItems = new Item[32],
	};

	/// <summary>
	/// Set only when the snapshot RPC arrives on the owned view. Until then it is null, and the
	/// /inventory and /giveitem commands report an empty inventory.
	/// </summary>
	public static Inventory myInventory;
	public static InventoryBehaviour myInventoryBehaviour;

	#endregion

	#region Events

	/// <summary>
	/// Starts as a no-op so handlers can call it without a null check. Unwear notifications pass 0
	/// as the slot.
	/// </summary>
	public Action<int, byte> ItemWorn = (a, b) => { };


	#endregion

	#region Properties

	public static dfAtlas DfItemAtlas
	{
		// Built once from ItemAtlas in 64x64 cells. Assigning a new ItemAtlas later does not
		// rebuild it.
		get { return _dfItemAtlas ?? (_dfItemAtlas = ItemAtlas.GenerateAtlas(64, 64)); }
	}

	public static Texture ItemAtlas
	{
		// If the load returns null, nothing is cached, so the next access tries to load again.
		get { return _itemAtlas ?? (_itemAtlas = Resources.Load("GUI/Textures/Atlas", typeof (Texture)) as Texture); }
		set { _itemAtlas = value; }
	}

	#endregion

	protected override void OnFinishedCreating()
	{
		// If this is my behaviour, register the chat commands. Otherwise ask the server
		// for this behaviour's worn items.
		if (netView.IsMine)
		{
			RegisterCommands();
		}
		else
		{
			netView.RPC(4, RPCMode.Server);
		}

		myNetView = netView;
	}


	
	#region Commands & Callbacks

	private void RegisterCommands()
	{
		CommandHandler.Register("/inventory", true, cmd =>
		{
			var currentInventory = myInventory;

			if (currentInventory == null || currentInventory.Items.Length == 0) return "The inventory is empty";


			// Skips empty slots, sorts by item name and formats each entry as "Name (Amount)". An
			// inventory whose slots are all empty returns only the header.
			var nameAmount =
				currentInventory.Items.Where(item => item != null)
				                .OrderBy(item => StaticData.Items[item.ItemID].Name)
				                .Select(item => StaticData.Items[item.ItemID].Name + " (" + item.Amount + ")")
				                .ToArray();


			return "Inventory:\n" + string.Join("\n", nameAmount);
		});

		CommandHandler.Register("/giveitem", true, LocalGiveItem);
		CommandHandler.Register("/additem", true, 3, LocalAddItem);
		
		CommandHandler.Register("/removeitem", true, cmd =>
		{
			if (cmd.Length < 1 || cmd.Length > 2) return "syntax: /removeitem <itemId> [amount]";
			byte id;
			if (!cmd.Process(out id)) return cmd.args[0] + " is not a number.";

			int amount = 1;
			// The amount defaults to 1 when omitted. RPC 7 carries a byte slot and an int amount.
			if (cmd.Length == 2 && !cmd.Process(out amount)) return cmd.args[1] + " is not a number.";

			netView.RPC(7, RPCMode.Server, new ByteSerializer(id), new IntSerializer(amount));

			return "Removing-request sent.";
		});

		CommandHandler.Register("/wearitem", true, cmd =>
		{
			if (cmd.Length < 2 || cmd.Length > 3) return "syntax: /wearitem <inventorySlot> <slot>";
			byte slot;
			if (!cmd.Process(out slot)) return cmd.args[0] + " is not a number.";

			var item = inventory.Items[slot];
			if (item == null) return "no item exists in that slot";
			var wearable = StaticData.Items[item.ItemID].WearableSlots;

			var convertedSlot = Item.ConvertWearablePositionToSlot(wearable);

			// With exactly two arguments, the second replaces the slot worked out from the item's
			// wearable positions.
			if (cmd.Length == 2 && !cmd.Process(out convertedSlot)) return cmd.args[1] + " is not a number.";

			// A converted slot of 0 sends nothing, yet the command still replies that the request
			// was sent.
			if (convertedSlot != 0) netView.RPC(8, RPCMode.Server, new ByteSerializer(convertedSlot), new ByteSerializer(slot));

			return "Wear request sent";
		});

		CommandHandler.Register("/unwearall", true, cmd =>
		{
			// Sends one unwear request per occupied worn entry, using the array index as the slot.
			for (int i = 0; i < inventory.WornItems.Length; i++)
			{
				if (inventory.WornItems[i] != null) netView.RPC(9, RPCMode.Server, new ByteSerializer((byte) i), new ByteSerializer((byte) 0));
			}

			return "unwearing everything requests sent";
		});

		CommandHandler.Register("/tradeoffer", true, cmd =>
		{
			if (cmd.Length == 0) return "Use: /tradeoffer <itemID> <amount=1>";
			int id;
			if (!cmd.Process(out id)) return "Error processing id.";
			int amount;
			// A missing or unparsable amount falls back to 1.
			if (!cmd.Process(out amount)) amount = 1;

			TradingController.SendOffer(new TradingOffer(new InventoryItem {ItemID = id, Amount = amount}));
			return "Offered item with id <" + id + "> for amount <" + amount + ">";
		});

		CommandHandler.Register("/tradeready", cmd =>
		{
			TradingController.SendReady();
			return "Sent ready.";
		});
		CommandHandler.Register("/tradeunready", cmd =>
		{
			TradingController.SendUnready();
			return "Sent unready.";
		});
		CommandHandler.Register("/tradefinalready", cmd =>
		{
			TradingController.SendFinalReady();
			return "Sent final ready.";
		});
		CommandHandler.Register("/tradeundofinalready", cmd =>
		{
			TradingController.SendUndoFinalReady();
			return "Sent undo final ready.";
		});
	}

	public Inventory ThisInventory
	{
		get { return inventory; }
	}

	/// <summary>
	/// Sends the same request as /wearitem without a slot override. Local state changes only when
	/// the server answers through the RPC 8 handler.
	/// </summary>
	public void WearItem(byte itemSlot)
	{
		var item = inventory.Items[itemSlot];
		if (item == null) return;
		var wearable = StaticData.Items[item.ItemID].WearableSlots;

		var convertedSlot = Item.ConvertWearablePositionToSlot(wearable);

		if (convertedSlot != 0)
			netView.RPC(8, RPCMode.Server, new ByteSerializer(convertedSlot), new ByteSerializer(itemSlot));
	}

	public void UnwearItem(byte itemSlot)
	{
		var item = inventory.WornItems[itemSlot];
		if (item == null) return;

		netView.RPC(9, RPCMode.Server, new ByteSerializer(itemSlot), new ByteSerializer((byte)0)); 
	}

	[Rpc(8)]
	private void WearItem(NetIncomingMessage msg)
	{
		Debug.Log("wearing something");
		int itemId = msg.ReadInt32();
		byte slot = msg.ReadByte();
		// The slot is 1-based here: 0 is rejected and slot N fills index N-1. With 32 entries,
		// valid values are 1 to 32.
		if (slot == 0 || slot > inventory.WornItems.Length) return;
		inventory.WornItems[slot - 1] = StaticData.Items[itemId];

		if (ItemWorn != null)
		{
			ItemWorn(itemId, slot);
		}
	}

	[Rpc(6)]
	private void AddItem(NetIncomingMessage msg)
	{
		var item = new InventoryItem();
		item.OnDeserialize(msg);
		int place = msg.ReadInt32();

		// The item is read before the position check, so an out-of-range message is consumed and
		// then dropped.
		if (place < 0 || place >= inventory.Items.Length) return;

		inventory.Items[place] = item;
	}

	[Rpc(7)]
	private void DeleteItem(NetIncomingMessage msg)
	{
		byte id = msg.ReadByte();
		int amount = msg.ReadInt32();

		// Here id is an inventory slot index. The stack shrinks by the amount and the slot is
		// cleared at zero or below; for example, 5 minus 7 empties it.
		if (id >= inventory.Items.Length) return;

		var item = inventory.Items[id];
		if (item != null)
		{
			item.Amount -= amount;

			if (item.Amount <= 0)
			{
				inventory.Items[id] = null;
			}
		}
	}

	[Rpc(16)]
	private void AddBits(NetIncomingMessage msg)
	{
		// Replaces the total instead of adding to it.
		inventory.Bits = msg.ReadInt32();
	}

	[Rpc(4)]
	private void WornItems(NetIncomingMessage msg)
	{
		var items = new ItemArraySerializer();
		items.OnDeserialize(msg);

		// Replaces the whole worn array, so its length comes from the server's data. ItemWorn then
		// gets a slot derived from each item's wearable positions, not from its array index.
		inventory.WornItems = items.Items;

		foreach (var item in items.Items)
		{
			if (item != null)
				ItemWorn(item.ID, Item.ConvertWearablePositionToSlot(item.WearableSlots));
		}
	}

	[Rpc(9)]
	private void UnwearItem(NetIncomingMessage msg)
	{
		byte slot = msg.ReadByte();

		// The index is 0-based here, unlike the 1-based slot in the wear RPC.
		if (slot >= inventory.WornItems.Length) return;

		var item = inventory.WornItems[slot];

		if (item != null)
		{
			inventory.WornItems[slot] = null;
			ItemWorn(item.ID, 0);
		}
	}

	[Rpc(5)]
	private void Inventory(NetIncomingMessage msg)
	{
		if (inventory == null) inventory = new Inventory();

		inventory.OnDeserialize(msg);

		// Only the owned view publishes itself to the statics that the chat commands read.
		if (netView.IsMine)
		{
			myInventory = inventory;
			myInventoryBehaviour = this;
		}
		
		// Raises ItemWorn for each worn item, so listeners see the full worn state after a
		// snapshot.
		for (var i = 0; i < inventory.WornItems.Length; i++)
		{
			if (inventory.WornItems[i] != null)
			{
				var convertedSlot = Item.ConvertWearablePositionToSlot(inventory.WornItems[i].WearableSlots);
				ItemWorn(inventory.WornItems[i].ID, convertedSlot);
			}
		}
	}

	#endregion

	#region Private & Helper methods

	private string LocalGiveItem(CommandProcessor cmd)
	{
		var currentInventory = myInventory;

		if (currentInventory == null || currentInventory.Items.Length == 0) return "The inventory is empty";
		// The last argument is always the player name. The amount is read only when exactly three
		// arguments are given, so with four or more it stays 1.
		if (cmd.Length < 2) return "syntax: /giveitem <0-slot> [amount] <Player Name>";

		var amount = 1;
		if (cmd.Length == 3)
		{
			if (!int.TryParse(cmd.args[1], out amount)) return cmd.args[1] + " is not a number.";
		}

		byte itemslot;
		if (!byte.TryParse(cmd.args[0], out itemslot)) return cmd.args[0] + " is not a number.";
		var PlayerName = cmd.args[cmd.args.Length - 1];

		netView.RPC(11, RPCMode.Server, new ByteSerializer(itemslot), new IntSerializer(amount), new StringSerializer(PlayerName));

		return String.Empty;
	}

	private string LocalAddItem(CommandProcessor cmd)
	{
		Debug.Log("additem cmd arr length: " + cmd.args.Length);
		foreach (string word in cmd.args)
		{
			Debug.Log ("eee: " + word);
		}

		if (cmd.Length < 1 || cmd.Length > 3) return "syntax: /additem <itemId> [amount]";
		int id;
		if (!cmd.Process(out id)) return id + " is not a number.";

		int amount = 1;
		// An invalid or missing amount falls back to 1.
		if (!cmd.Process(out amount)) amount = 1;

		var item = new InventoryItem() {ItemID = id, Amount = amount};

		// Sends the item object itself as the RPC payload.
		netView.RPC(6, RPCMode.Server, item);

		return "Adding-request sent.";
	}

	#endregion
}
