/*
 * Draws the trade window with immediate-mode GUI. Their items come first, then ours, laid out in
 * rows inside a box sized by TradeGfx, and the amount popup is drawn last. OnInvItemClick records
 * the clicked item and opens the popup. DrawPopup reads that shared state and sends the chosen
 * amount to TradingController as an offer. Awake publishes the instance through the static
 * Instance field.
 */
using UnityEngine;
using LoE.Shared;
using System;

public class TradeBox : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened TradeBox is the one that is published.
    /// </summary>
    public static TradeBox Instance;

    public InventoryItem lastClickedItem;
    /// <summary>
    /// The typed amount is kept between popups, so the next popup starts with the last value
    /// entered.
    /// </summary>
    string strPopupAmount = "1";

    bool popup = false;

    public TradeClickedArea lastClickedArea = TradeClickedArea.MyInventory;

    void Awake()
    {
        Instance = this;
    }

    void onClickMyItem(InventoryItem itm)
    {
    }

    public bool IsOpen { get { return TradingController.Trading; } }

    public void OnInvItemClick(int button, int index)
    {
        lastClickedItem = InventoryBehaviour.myInventory.Items[index];
        lastClickedArea = TradeClickedArea.MyInventory;
        // An empty (null) inventory slot leaves the popup closed.
        popup = lastClickedItem != null;
    }

    public void DrawPopup()
    {
        // The popup asks the amount of the clicked item until OK or Cancel.
        if (!popup) return;
        // The group is shifted 100 px right. Because DrawPopup is called inside the box group,
        // this offset is relative to the box.
        GUI.BeginGroup(new Rect(100, 0, TradeGfx.RelPopupRect.width, TradeGfx.RelPopupRect.height));

        GUI.DrawTexture(TradeGfx.RelPopupRect, TradeGfx.Popup);

        float left = 0, top = 0;

        GUI.Label(new Rect(left, top, TradeGfx.RelPopupRect.width, 20), "Amount:");
        // With the default item height of 40, the text field is 20 px tall.
        strPopupAmount = GUI.TextField(new Rect(left, top + 20, TradeGfx.RelPopupRect.width, TradeGfx.pxItmHeight - 20), strPopupAmount);

        // With the defaults, RelPopupRect is 160 × 80, so Cancel and OK are each 80 × 40 and share
        // the lower half.
        if (GUI.Button(new Rect(left, TradeGfx.RelPopupRect.height / 2, TradeGfx.RelPopupRect.width / 2, TradeGfx.RelPopupRect.height / 2), "Cancel"))
        {
            popup = false;
        }

        if (GUI.Button(new Rect(TradeGfx.RelPopupRect.width / 2, TradeGfx.RelPopupRect.height / 2, TradeGfx.RelPopupRect.width / 2, TradeGfx.RelPopupRect.height / 2), "OK"))
        {
            int amt = 1;
            try
            {
                // Text that is not a number makes Convert throw. The empty catch then leaves the
                // amount at 1.
                amt = Convert.ToInt32(strPopupAmount);
            }
            catch (Exception)
            {

            }
            var invItm = new InventoryItem() { Amount = amt, ItemID = lastClickedItem.ItemID };
            if (lastClickedArea == TradeClickedArea.MyOffers)
            {
                // Items from our offers are sent as negative amounts, which take them back out
                // of the offer, as TradingController.SendRemoveOffer does.
                invItm.Amount *= -1;
            }
            TradingController.SendOffer(new TradingOffer(invItm));
            popup = false;
        }
        GUI.EndGroup();
    }

    void OnGUI()
    {
        if (IsOpen)
        {
            GUI.BeginGroup(TradeGfx.AbsBoxRect);
            GUI.DrawTexture(TradeGfx.RelBoxRect, TradeGfx.Popup);

            GUI.Label(new Rect(0, 0, 200, 100), "Theirs:");

            //Draw all of their items
            int index = 0, ty = (int)TradeGfx.pxItmHeight * 2;
            bool done = false;
            while (!done)
            {
                // Columns start one item width in and stop one item width before the right edge.
                // For example, a 1000 px screen gives a 450 px box, with tx running 40…400, which
                // is 10 items per row.
                for (int tx = (int)TradeGfx.pxItmWidth; tx < TradeGfx.pxBoxW - (int)TradeGfx.pxItmWidth; tx += (int)TradeGfx.pxItmWidth)
                {
                    // With no items left, the row is closed; with zero items, this happens on the
                    // first check and still advances one row.
                    if (index >= TradingController.TheirItems.Count)
                    {
                        // Our items start on the next row.
                        ty += (int)TradeGfx.pxItmHeight;
                        done = true;
                        break;
                    }
                    InventoryItem itm = TradingController.TheirItems[index++];
                    Rect r = new Rect(tx, ty, TradeGfx.pxItmWidth, TradeGfx.pxItmHeight);
                    GUI.DrawTextureWithTexCoords(r, InventoryBehaviour.ItemAtlas, itm.Item.GetTexCoords(InventoryBehaviour.ItemAtlas));
                }

                if (!done)
                {
                    // A row filled exactly also advances here; the next pass then finds no items
                    // and advances once more.
                    ty += (int)TradeGfx.pxItmHeight;
                }
            }

            //Draw all of our items
            index = 0;
            done = false;
            while (!done)
            {
                for (int tx = (int)TradeGfx.pxItmWidth; tx < TradeGfx.pxBoxW - (int)TradeGfx.pxItmWidth; tx += (int)TradeGfx.pxItmWidth)
                {
                    // Unlike their list, no extra row is added after the last of our items.
                    if (index >= TradingController.MyItems.Count)
                    {
                        done = true;
                        break;
                    }
                    InventoryItem itm = TradingController.MyItems[index++];
                    Rect r = new Rect(tx, ty, TradeGfx.pxItmWidth, TradeGfx.pxItmHeight);
                    GUI.DrawTextureWithTexCoords(r, InventoryBehaviour.ItemAtlas, itm.Item.GetTexCoords(InventoryBehaviour.ItemAtlas));

                    // An invisible button (GUIStyle.none) covers each drawn item so that clicks on
                    // it reach onClickMyItem.
                    if (GUI.Button(r, string.Empty, GUIStyle.none))
                    {
                        onClickMyItem(itm);
                    }
                }

                if (!done)
                {
                    ty += (int)TradeGfx.pxItmHeight;
                }
            }

            if (TradingController.MeReady)
            {

            }

            // Drawn last, inside the box group, so the popup appears over the item grid.
            DrawPopup();
            GUI.EndGroup();
        }
    }
}
