/*
 * Drives the trading window from TradingController. Every frame while a trade is open it fills
 * three panes: "theirs" with the other side's offer, "mine" with this side's offer, and "right"
 * with the local inventory. The panel is visible only while trading. Pane refresh callbacks attach
 * left-click options: "Offer" on inventory items and "Remove" on offered items.
 */
using System;

using System.Linq;

using LoE.Shared;

using UnityEngine;

[RequireComponent(typeof(dfPanel))]
public class DfTradingHUDBeheaviour : MonoBehaviour
{
    private dfPanel panel;
    private InventoryScrollPanelBehaviour theirs;
    private InventoryScrollPanelBehaviour mine;
    private InventoryScrollPanelBehaviour right;

	// Use this for initialization
	void Start ()
    {
        
        panel = GetComponent<dfPanel>();
        // Each pane is found as a direct child control by exact name; First throws if any of the
        // three is absent, which ends Start before the callbacks are set.
        theirs = panel.Controls.Where(ctrl => ctrl.name == "theirs").First().GetComponentInChildren<InventoryScrollPanelBehaviour>();
        mine = panel.Controls.Where(ctrl => ctrl.name == "mine").First().GetComponentInChildren<InventoryScrollPanelBehaviour>();
        right = panel.Controls.Where(ctrl => ctrl.name == "right").First().GetComponentInChildren<InventoryScrollPanelBehaviour>();

        right.OnRefresh = new Action(() =>
        {
            Debug.Log("right onrefresh");
            foreach (var v in right.Items)
            {
                if (v == null)
                {
                    Debug.Log("right null itm");
                    continue;
                }
                var beh = right.ItemsToBehaviours[v];
                // Built from v's ItemID and Amount as read at refresh time, so the offer carries
                // those values, whereas "Remove" below reads beh.InvItem when clicked.
                var itm = new InventoryItem()
                {
                    ItemID = v.ItemID,
                    Amount = v.Amount
                };
                beh.LeftInteract.AddMenuOption(new InteractActionReturn()
                {
                    Title = "Offer",
                    OnClick = () =>
                    {
                        Debug.Log("itm null: " + (v == null));
                        Debug.Log("beh itm null: " + (beh.InvItem == null));
                        TradingController.SendOffer(new TradingOffer(itm == null ? beh.InvItem : itm));
                    }
                });
            }
        });

        mine.OnRefresh = new Action(() =>
        {
            Debug.Log("mine onrefresh");
            foreach (var v in mine.Items)
            {
                if (v == null)
                {
                    Debug.Log("Mine null item");
                    continue;
                }
                var beh = mine.ItemsToBehaviours[v];
                beh.LeftInteract.AddMenuOption(new InteractActionReturn()
                {
                    Title = "Remove",
                    OnClick = () =>
                    {
                        TradingController.SendRemoveOffer(new TradingOffer(beh.InvItem));
                    }
                });
            }
        });

        Debug.Log("tradinghud start");
    }

    /// <summary>
    /// Remembers whether the previous frame was trading, so slots are invalidated only once, on the
    /// frame a trade starts.
    /// </summary>
    private bool wastrading = false;

	// Update is called once per frame
	void Update ()
	{
        if (TradingController.Trading)
        {
            // The item arrays are reassigned every frame; ToArray builds a new array from the
            // controller's collections each time.
            theirs.Items = TradingController.TheirItems.ToArray();
            mine.Items = TradingController.MyItems.ToArray();
            right.Items = InventoryBehaviour.myInventory.Items;
            if (!wastrading)
            {
                theirs.InvalidateSlots();
                mine.InvalidateSlots();
                right.InvalidateSlots();
                wastrading = true;
                Debug.Log("!wastrading");
            }
        } else { wastrading = false; }
        panel.IsVisible = TradingController.Trading;
	}
}
