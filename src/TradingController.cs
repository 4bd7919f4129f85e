/*
 * Holds the local client's view of one trade and the requests sent to the server about it. Setting
 * CurrentTrade to an object hides the minimap and disables input, and setting it to null undoes
 * both. The me and them properties map the trade's first and second player fields by comparing
 * Net.PlayerId with the stored player ids. Incoming requests and failures become notifications,
 * and every outgoing action is an RPC on the Trade id whose first byte is a TradeMode.
 */
using System.Collections.Generic;
using System.Linq;
using LoE.Shared;
using PNet;
using PNetU;

public static class TradingController
{
    private static TradeInProgress currentTrade;
    /// <summary>
    /// Counts DisableAll calls since the last clear, one for each non-null assignment including
    /// refreshes; clearing calls EnableAll that many times. Example: three RefreshTrade calls then
    /// Finish gives three EnableAll calls and a count of 0.
    /// </summary>
    private static int _disableStack = 0;

    public static TradeInProgress CurrentTrade
    {
        get { return currentTrade; }
        set
        {
            if (value == null) {

                //Re-enable the minimap
                MinimapCamera.Instance.ShowMinimap();
                //Re-enable the player's inputs
                for (int i = 0; i < _disableStack; ++i)
                    CInput.EnableAll();

                _disableStack = 0;
            } else {
                //Disable the minimap
                MinimapCamera.Instance.HideMinimap();
                //Disable the player's inputs
                CInput.DisableAll();

                _disableStack++;
            }
            
            currentTrade = value;
        }
    }

    public static bool MeReady
    {
        get {
            if (CurrentTrade == null)
                return false;

            // The local player as first player reads the first-player flag; any other id reads the
            // second-player flag.
            if (Net.PlayerId == CurrentTrade.FirstPlayerId) {
                return CurrentTrade.FirstPlayerReady;
            } else {
                return CurrentTrade.SecondPlayerReady;
            }
        }
    }

    public static bool ThemReady
    {
        get {
            if (CurrentTrade == null)
                return false;

            // Here the test is against the second id: as second player the other side is first,
            // otherwise the second-player flag is read.
            if (Net.PlayerId == CurrentTrade.SecondPlayerId) {
                return CurrentTrade.FirstPlayerReady;
            } else {
                return CurrentTrade.SecondPlayerReady;
            }
        }
    }
    public static bool MeReadyFinal
    {
        get {
            if (CurrentTrade == null)
                return false;

            if (Net.PlayerId == CurrentTrade.FirstPlayerId) {
                return CurrentTrade.FirstPlayerReadyFinal;
            } else {
                return CurrentTrade.SecondPlayerReadyFinal;
            }
        }
    }

    public static bool ThemReadyFinal
    {
        get {
            if (CurrentTrade == null)
                return false;

            if (Net.PlayerId == CurrentTrade.SecondPlayerId) {
                return CurrentTrade.FirstPlayerReadyFinal;
            } else {
                return CurrentTrade.SecondPlayerReadyFinal;
            }
        }
    }



    public static List<InventoryItem> TheirItems
    {
        get
        {
            // With no trade both item lists are null, not empty, so callers must check.
            if (CurrentTrade == null)
                return null;

            if(Net.PlayerId == CurrentTrade.SecondPlayerId)
                return CurrentTrade.FirstPlayerItems;
            else
                return CurrentTrade.SecondPlayerItems;
        }
    }


    public static List<InventoryItem> MyItems
    {
        get
        {
            if (CurrentTrade == null)
                return null;

            if (Net.PlayerId == CurrentTrade.SecondPlayerId)
                return CurrentTrade.SecondPlayerItems;
            else
                return CurrentTrade.FirstPlayerItems;
        }
    }


    public static bool Trading
    {
        get {
            if (CurrentTrade == null)
                return false;
            // A trade object that is marked Finished counts as not trading even before it is
            // cleared.
            return CurrentTrade.Finished == false;
        }
    }

    public static void ReceiveRequest(TradingRequest t)
    {
        NotificationQueue.Add(new TradingRequestNotification(t));
    }
    
    

    public static void ReceiveFailure(TradingRequest t)
    {
        //Notification Cleanup
        NotificationQueue.Remove(NotificationQueue.Queue.Where(n => n is TradingNotification && ((TradingNotification)n).TradingRequest == t).ToArray());

        // Clearing the trade restores the minimap and every stacked input disable before the
        // failure notice is shown.
        CurrentTrade = null;

        NotificationQueue.Add(new TradingFailureNotification(t));
    }

    public static void Finish()
    {
        CurrentTrade = null;
    }

    public static void SendRequest(TradingRequest t)
    {
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.Request), t);
    }

    public static void SendCancel(TradingRequest t = null)
    {
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.Cancel));
    }

    public static void SendOffer(TradingOffer to)
    {
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.Offer), to);
    }
    
    public static void SendRemoveOffer(TradingOffer to) {
        // Removal reuses the Offer mode with a negated amount, for example 5 becomes -5, and
        // copies only ItemID and Amount.
        TradingOffer toSend = new TradingOffer(new InventoryItem() { ItemID = to.InvItem.ItemID, Amount = to.InvItem.Amount * -1 });
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.Offer), toSend);
    }

    public static void RefreshTrade(TradeInProgress tip)
    {
        // The assignment runs before the Finished check, so a finished trade first adds one more
        // disable, and Finish then clears all of them together.
        CurrentTrade = tip;
        if (tip.Finished) Finish();
    }

    public static void SendReady()
    {
        // Ready and Unready send the First modes; the final pair below sends the Second modes.
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.FirstReady));
    }
    
    public static void SendUnready() {
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.FirstUnready));
    }

    public static void SendFinalReady()
    {
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte)TradeMode.SecondReady));
    }

    public static void SendUndoFinalReady()
    {
        Net.RPC((byte)NetIDGlobal.Trade, new ByteSerializer((byte) TradeMode.SecondUnready));
    }
}
