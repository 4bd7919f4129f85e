/*
 * Defines notifications about trading. A request notification has a View button titled Accept,
 * which sends the reversed request back through TradingController. A failure notification reports
 * a trade request that did not go through.
 */
using UnityEngine;
using LoE.Shared;

public abstract class TradingNotification : Notification
{
    public TradingRequest TradingRequest;
}

public class TradingRequestNotification : TradingNotification
{
    public TradingRequestNotification(TradingRequest t)
    {
        Title = "Trading Request";
        Message = "You have received a request to trade from " + t.FromPlayerId + "[" + t.FromName + "]";
        ButtonTitle = "Accept";
        TradingRequest = t;
        // The lambda reads the TradingRequest field when the button is clicked, not when the
        // notification is constructed.
        OnView = () => { TradingController.SendRequest(TradingRequest.Reversed); };
        Debug.Log("New TradingRequestNotification t=["+t.ToString()+"] reversed=["+t.Reversed.ToString()+"];");
    }
}

public class TradingFailureNotification : TradingNotification
{
    public TradingFailureNotification(TradingRequest t = null)
    {
        Title = "Trade Failed";
        // Casting to object compares by reference, skipping any overloaded == on TradingRequest; a
        // null request shows a placeholder name instead.
        Message = "Your trade request to " + (((object)t == null) ? "(error getting user)" : t.ToName) + " has failed. They may be offline. Try again later, or if this problem persist, contact the development staff.";
    }
}
