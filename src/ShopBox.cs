/*
 * Runs a shop window drawn with immediate-mode GUI. BeginShop takes the ShopBehaviour's shop,
 * disables input, builds a dialog avatar and hides the other HUD windows. EndShop or EndByUser
 * undo those steps. Each OnDraw rebuilds the Items array from the shop, draws the scrollable
 * shelves, the inventory, the title and the dialog text, then the Buy/Sell/Exit popup. Clicks on
 * shop or inventory items go through OnItemClick, which fills Queue with indices into whichever
 * list matches Mode. Transact passes the chosen items to the ShopBehaviour one at a time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using LoE;
using LoE.Data;
using LoE.Data.Items;
using UnityEngine;
using CGS;
using LoE.Shared;
public class ShopBox : HUDWindow
{
    /// <summary>
    /// Slots per shelf; used both to count shelves and to map a shelf and slot to an index in
    /// Items.
    /// </summary>
    public const int ItemsPerRow = 4;
    public static ShopBox Instance;
    LoE.Shared.Shop shop;
    ShopBehaviour _shopBehaviour;
    public DialogBox.Actor actor;
    /// <summary>
    /// Changed only through the Mode property, so a change of list also clears Queue.
    /// </summary>
    TransactionMode _mode = TransactionMode.None;
    public bool IsOpen = false;
    bool focusWindowThisFrame = false;
    public Rect popupRect = new Rect();
    public bool popup = false;
    string enteredAmount = "1";
    public int TransactionAmount = 1;
    /// <summary>
    /// Holds indices of the selected items, into the shop's Items array in Buy mode or into the
    /// player's inventory list in Sell mode.
    /// </summary>
    public List<int> Queue = new List<int>();
    public DateTime LastClick = DateTime.Now;
    /// <summary>
    /// Number of milliseconds after LastClick during which the Buy/Sell/Exit popup is not drawn.
    /// </summary>
    public static int ClickTimeout = 300;
    /// <summary>
    /// Set on every item click and read when exactly one item is queued, to show that item's name,
    /// price and description.
    /// </summary>
    public Item LastClickedItem;
    Vector2 AbsLastMouseClickPos;
    /// <summary>
    /// Vertical scroll position as a fraction of the scroll box height. It is set only while the
    /// mouse is inside that box, so it stays between 0 and 1.
    /// </summary>
    float pctSliderOffset = 0;
    /// <summary>
    /// Rebuilt from the shop on every OnDraw, so a Buy index from OnItemClick refers to the order
    /// that was just drawn.
    /// </summary>
    LoE.Shared.InventoryItem[] Items;
    Vector2 messageScrollPos = Vector2.zero,
            shopChoiceScroll = Vector2.zero,
            dialogScroll = Vector2.zero;
    bool ConfirmDeal()
    {
        return true;
    }

    /// <summary>
    /// Loads the stylesheet and registers the singleton, with the window inactive until BeginShop
    /// is called.
    /// </summary>
    public override void Awake()
    {
        CGSEnvironment.Instance.LoadStreamedStylesheet("Styles.cgs");
        Instance = this;
        hudWindowName = "";
        hudIsActive = false;
    }

    /// <summary>
    /// Starts a shop session. Input stays disabled and the other HUD windows stay hidden until
    /// EndShop runs.
    /// </summary>
    public void BeginShop(ShopBehaviour shopBehaviour)
    {
        IsOpen = true;
        focusWindowThisFrame = true;
        _shopBehaviour = shopBehaviour;
        shop = _shopBehaviour.Shop;
        CInput.DisableAll();
        actor = new DialogBox.Actor(_shopBehaviour.actor.name, "", Emotions.none, _shopBehaviour.NetView);
        // Passed by reference, so UpdateDialogAvatar can replace or fill in the actor whose Camera
        // OnDraw uses later.
        DialogBox.UpdateDialogAvatar(ref actor);

        GUIManager.Instance.HideAllExcept(Instance);
    }

    /// <summary>
    /// Ends the session: it re-enables input, shows the HUD windows again, closes the inventory
    /// window and disposes the avatar actor.
    /// </summary>
    public void EndShop()
    {
        // Because of this guard a second call, such as Escape followed by EndByUser, does nothing.
        if (IsOpen)
        {
            CInput.QuickEnable();
            CInput.EnableAll();

            IsOpen = false;
            shop = null;
            GUIManager.Instance.UnHideAll();
            InventoryBox.Instance.IsOpen = false;
            if (actor != null)
            {
                actor.Dispose();
            }
        }
    }

    public override void Update()
    {
    }


    private GUIStyle circleStyle,
            overlayStyle,
            avatarBaseStyle,
            dialogBackground,
            choiceBackground,
            dialogStyle,
            edgesStyle,
            nameLabelStyle,
            nextDialogButton,
            choiceTabStyle,
            choiceOverlayStyle,
            nextArrowStyle,
            prevArrowStyle,
            brightNextBackStyle,
            dullNextBackStyle;

    /// <summary>
    /// Switching between Buy, Sell and None empties Queue, because its indices mean different lists
    /// in each mode. Setting the same mode again keeps the selection.
    /// </summary>
    public TransactionMode Mode
    {
        get
        {
            return _mode;
        }
        set
        {
            if (_mode != value)
            {
                Queue.Clear();
            }
            _mode = value;
        }
    }

    /// <summary>
    /// Sends each item to the ShopBehaviour in turn. In TransactionMode.None every item is skipped.
    /// </summary>
    public void Transact(params InventoryItem[] items)
    {
        foreach (var item in items)
        {
            switch (Mode)
            {
                case TransactionMode.Buy:                    
                    _shopBehaviour.BuyItem(item);
                    break;
                case TransactionMode.Sell:
                    _shopBehaviour.Sellitem(item);
                    break;
            }
        }
    }

    /// <summary>
    /// True while either Shift key is held, which makes a left click add to the selection instead
    /// of replacing it.
    /// </summary>
    public bool TryingToSelectMultiple
    {
        get
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }
    }

    /// <summary>
    /// Closing started by the user: the ShopBehaviour is told first, then the local session ends.
    /// </summary>
    public void EndByUser()
    {
        _shopBehaviour.CloseShop();
        GUIManager.Instance.UnHideAll();
        EndShop();
    }

    /// <summary>
    /// Handles a click on an item slot. For example, a plain left click on shop slot 5 sets Mode to
    /// Buy, makes Queue [5] and opens the popup. A Shift-click on slot 7 then makes it [5, 7] and
    /// hides the popup. A right click buys or sells one unit at once.
    /// </summary>
    public void OnItemClick(int button, int index, TransactionMode mode)
    {
        Vector2 mousePos = getAbsMousePos();

        // A click released inside the visible popup is ignored, so pressing a popup button does
        // not also change the selection.
        if (popup)
        {
            //mouse was releases inside dialog?
            if (popupRect.Contains(mousePos))
            {
                return;
            }
        }
        
        // Setting Mode here clears Queue when the click comes from the other list.
        Mode = mode;
        Item item = null;
        switch (mode)
        {
            case TransactionMode.Buy:
                item = Items[index].Item;
                break;
            case TransactionMode.Sell:
                item = InventoryBehaviour.myInventory.Items[index].Item;
                break;
        }

        LastClickedItem = item;
        AbsLastMouseClickPos = mousePos;

        switch (button)
        {
            //LMB
            case 0:
                {
                    if (TryingToSelectMultiple)
                    {
                        if (!Queue.Contains(index))
                        {
                            Queue.Add(index);
                        }
                        popup = false;
                    }
                    else
                    {
                        // A plain left click replaces the whole selection with this one item. The
                        // inventory's own popup is closed so that only one popup shows.
                        Queue.Clear();
                        Queue.Add(index);
                        popup = true;
                        InventoryBox.Instance.popup = false;
                    }
                }
                break;
            //RMB
            case 1:
                {
                    // A right click makes a one-unit order for the clicked item and transacts it
                    // without changing Queue.
                    var invItem = new LoE.Shared.InventoryItem()
                    {
                        ItemID = item.ID,
                        Amount = 1
                    };
                    Transact(invItem);
                    popup = false;
                }
                break;
            // Any other mouse button only hides the popup.
            default:
                popup = false;
                break;
        }
    }



    /// <summary>
    /// Draws the whole shop each GUI pass. The order is: background, shelves and items, foreground
    /// over them, scroll slider, inventory, title, dialog with avatar and message, then popups.
    /// </summary>
    public override void OnDraw()
    {
        GUI.skin = DialogBox.Instance.skin;

        // Escape ends the session at once without calling the ShopBehaviour's CloseShop.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EndShop();
        }

        if (shop != null && IsOpen)
        {
            bool drawBackground = true;
            // Everything up to EndGroup is drawn relative to the box's top-left corner, so the
            // mouse position below is converted to the same space.
            GUI.BeginGroup(ShopGfx.AbsBoxRect);

            // Advances 50 units per second of frame time.
            ShopGfx.SelectorAngle += Time.deltaTime * 50;

            var mousePosition = UnityEngine.Input.mousePosition;
            // Unity's mouse y grows upward, so it is flipped against Screen.height and then offset
            // by the box position to get group-relative coordinates.
            float      mposx = mousePosition.x, 
                       mposy = Screen.height - mousePosition.y,
                       ypos = mposy - ShopGfx.pxAbsBoxTop,
                       xpos = mposx - ShopGfx.pxAbsBoxLeft;

            bool hoversScrollBox = xpos >= ShopGfx.pxScrollBoxLeft &&
                                    xpos <= ShopGfx.pxScrollBoxRight &&
                                    ypos >= ShopGfx.pxScrollBoxTop &&
                                    ypos <= ShopGfx.pxScrollBoxBottom;

            if (Event.current.type == EventType.MouseDrag && hoversScrollBox)
            {
                // Maps the drag point to a fraction of the scroll box. For example, a drag halfway
                // down the box gives 0.5. Queue is cleared because scrolling makes any selection
                // stale.
                pctSliderOffset = (ypos - ShopGfx.pxScrollBoxTop) / ShopGfx.pxScrollBoxH;
                Queue.Clear();
            }
            if (drawBackground)
            {
                GUI.DrawTexture(ShopGfx.RelBoxRect, ShopGfx.Bg);
            }
            int itemIndex = 0;
            Items = shop.Items.Values.ToArray();
            // Rounds up so a partial shelf still gets drawn. For example, 9 items give ceil(9 / 4)
            // = 3 shelves, and the last shelf holds one item.
            int ShelfCount = (int)Math.Ceiling(Items.Length / ((float)ItemsPerRow));
            float rowDistance = ShopGfx.pxItmHeight + ShopGfx.pxItmPadY + ShopGfx.pxShelfPadY;
            float shelfPieceDistance = ShopGfx.pctShelfPieceDistance * ShopGfx.pxItmBoxW;
            // Scrolls the shelves up by the offset times the total shelf height. For example,
            // offset 0.5 with 3 shelves of 80 px each moves them up 120 px, plus a fixed one-fifth
            // row margin.
            float top = ShopGfx.pxItmBoxTop - pctSliderOffset * (rowDistance * ShelfCount) + rowDistance/5;
            for (int i = 0; i < ShelfCount; i++)
            {
                float itemTop = top + ShopGfx.pxItmHeight / 2;
                float itemLeft = ShopGfx.pxItmBoxLeft + ShopGfx.pctFirstShelfPiece * ShopGfx.pxItmBoxW;

                Rect shelfRect = new Rect(
                    ShopGfx.pxItmBoxLeft,
                        top + ShopGfx.pxItmHeight / 2,
                        ShopGfx.pxItmBoxW,
                        ShopGfx.pxShelfHeight);

                GUI.DrawTexture(shelfRect, ShopGfx.Shelf);

                for (int j = 0; j < ItemsPerRow; j++)
                {
                    itemIndex = i * ItemsPerRow + j;
                    // Stops the inner loop on the last partial shelf, for example after index 8
                    // when there are 9 items.
                    if (itemIndex >= Items.Length)
                    {
                        break;
                    }
                    var item = Items[itemIndex].Item;
                    Rect itemRect = new Rect(itemLeft, top, ShopGfx.pxItmWidth, ShopGfx.pxItmHeight);
                    GUI.DrawTextureWithTexCoords(itemRect, InventoryBehaviour.ItemAtlas, item.GetTexCoords(InventoryBehaviour.ItemAtlas));

                    // An invisible button over the item texture carries the item name as its
                    // tooltip. Event.current.button tells OnItemClick which mouse button was used.
                    if (GUI.Button(itemRect, new GUIContent("", item.Name), GUIStyle.none))
                    {
                        OnItemClick(UnityEngine.Event.current.button, itemIndex, TransactionMode.Buy);
                    }
                    // Only selections made in Buy mode are highlighted here, because in Sell mode
                    // Queue holds inventory indices.
                    if (Mode == TransactionMode.Buy && Queue.Contains(itemIndex))
                    {
                        ShopGfx.DrawSelector(itemRect);
                    }
                    itemLeft += shelfPieceDistance;
                }
                top += rowDistance;
            }
            // The foreground is drawn after the items so that it frames them and covers rows
            // scrolled outside the visible area.
            if (drawBackground)
            {
                GUI.DrawTexture(ShopGfx.RelBoxRect, ShopGfx.Fg);
            }

            // The slider diamond is centred across the scroll box, and its vertical centre sits at
            // pctSliderOffset of the box height.
            Rect sliderRect = new Rect(
                ShopGfx.pxScrollBoxLeft + (ShopGfx.pxScrollBoxW - ShopGfx.pxSliderDiamondW) / 2,
                ShopGfx.pxScrollBoxTop + pctSliderOffset * ShopGfx.pxScrollBoxH - ShopGfx.pxSliderDiamondH / 2,
                ShopGfx.pxSliderDiamondW,
                ShopGfx.pxSliderDiamondH
                );

            if (hoversScrollBox)
            {
                GUI.DrawTexture(sliderRect, ShopGfx.Slider_MouseOver);
            }
            else
            {
                GUI.DrawTexture(sliderRect, ShopGfx.Slider);
            }

            GUI.EndGroup();

            // Drawn after EndGroup, so the inventory uses screen coordinates rather than the box's
            // coordinates.
            InventoryBox.Instance.PublicOnHUD();

            {
                // The label style belongs to the shared dialog skin, so its colour, size and
                // alignment are saved here and restored at the end of this block.
                var prevcolor = GUI.skin.label.normal.textColor;
                var prevfontsize = GUI.skin.label.fontSize;
                var prevanchor = GUI.skin.label.alignment;
                GUI.skin.label.fontSize = 20;
                GUI.skin.label.normal.textColor = Color.white;
                GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                
                //title
                GUI.DrawTexture(ShopGfx.AbsTitleRect, ShopGfx.Title_M);
                GUI.DrawTexture(new Rect(ShopGfx.AbsTitleRect.xMin, ShopGfx.AbsTitleRect.yMin, ShopGfx.Title_L.width, ShopGfx.pxTitleH), ShopGfx.Title_L);
                GUI.DrawTexture(new Rect(ShopGfx.AbsTitleRect.xMax- ShopGfx.Title_R.width, ShopGfx.AbsTitleRect.yMin, ShopGfx.Title_R.width, ShopGfx.pxTitleH), ShopGfx.Title_R);
                GUI.Label(new Rect(ShopGfx.AbsTitleRect.xMin + ShopGfx.Title_L.width, ShopGfx.AbsTitleRect.yMin, ShopGfx.pxTitleW - ShopGfx.Title_L.width - ShopGfx.Title_R.width, ShopGfx.pxTitleH), shop.Name);

                //dialog
                GUI.DrawTexture(ShopGfx.AbsDialogRect, ShopGfx.DialogBg);
                GUI.DrawTexture(new Rect(ShopGfx.AbsDialogRect.xMin, ShopGfx.AbsDialogRect.yMin, ShopGfx.pxDialogFgPieceW, ShopGfx.AbsDialogRect.height), ShopGfx.DialogFg_l);
                GUI.DrawTexture(new Rect(ShopGfx.AbsDialogRect.xMax - ShopGfx.pxDialogFgPieceW, ShopGfx.AbsDialogRect.yMin, ShopGfx.pxDialogFgPieceW, ShopGfx.AbsDialogRect.height), ShopGfx.DialogFg_r);
                GUI.DrawTexture(new Rect(ShopGfx.AbsDialogRect.xMin + ShopGfx.pxDialogFgPieceW, ShopGfx.AbsDialogRect.yMin, ShopGfx.AbsDialogRect.width - ShopGfx.pxDialogFgPieceW * 2, ShopGfx.AbsDialogRect.height), ShopGfx.DialogFg_m);
                
                // Insets the message from the dialog's decorated left and right pieces and from
                // its top and bottom edges.
                float avatarOffset = ShopGfx.pxDialogFgPieceW -10;
                float avatarYOffset = 30; 
                UnityEngine.Texture2D portrait;
                // A 2D portrait turns off the avatar camera, if one was made. Otherwise, the camera
                // renders the 3D avatar into a screen rectangle.
                if (DialogBox.Use2DAvatar(_shopBehaviour.actor.name, out portrait))
                {
                    if (actor.Camera) actor.Camera.enabled = false;
                    GUI.DrawTexture(new Rect(ShopGfx.AbsDialogRect.xMin, ShopGfx.AbsDialogRect.yMin - portrait.height, portrait.width, portrait.height), portrait);
                }
                else
                {
                    //simple 3d avatar
                    float height = ShopGfx.AbsDialogRect.height;
                    float aspectWidthHeight = 0.62060606f;
                    // The camera viewport width is half of the dialog height divided by the ratio
                    // above. For example, a height of 200 gives a width of about 161 px at the
                    // screen's bottom-left corner.
                    float distance = 1/ aspectWidthHeight * height;
                    actor.Camera.enabled = true;
                    actor.Camera.pixelRect = new Rect(
                        0,
                        0,
                        distance/2,
                        height
                    );
                }

            string message;
            int attempts = 0;
            // With more than one item queued, the message is the sum of their prices from the list
            // matching Mode. If an index lookup throws, Queue is cleared and the message is built
            // again. An empty Queue always gives the welcome text.
            while (true)
            {
                try
                {
                    message = Queue.Count > 1 ? "Your total is: " + Queue.Select(index => Mode == TransactionMode.Buy ? Items[index].Item.Price : InventoryBehaviour.myInventory.Items[index].Item.Price).Sum() + " bits\nDo we have a deal?" :
                    "Welcome to my shop!";
                    break;
                }
                catch (Exception e) when (e is NullReferenceException || e is IndexOutOfRangeException)
                {
                    // After two clearing retries a third failure raises a general exception
                    // instead of looping.
                    if (attempts > 1) {
                        throw new Exception("error");
                    }
                    attempts++;
                    Queue.Clear();
                }
            }

                // A single selection shows the last clicked item's name, price and description
                // instead of a total.
                if (Queue.Count == 1)
                {
                    GUI.skin.label.fontSize = 15;
                    message = LastClickedItem.Name + ": " + LastClickedItem.Price + " Bits\r\n" + LastClickedItem.Description;
                }

                GUI.skin.label.fontSize = 15;
                //talking text
                Rect scrollRect = new Rect(ShopGfx.AbsDialogRect.xMin + avatarOffset, ShopGfx.AbsDialogRect.yMin + avatarYOffset, ShopGfx.AbsDialogRect.width - 2 * avatarOffset, ShopGfx.AbsDialogRect.height - 2 * avatarYOffset),
                    textRect = new Rect(0, 0, scrollRect.width * 3f / 4, scrollRect.height*2 );

                TextAnchor savedAlignment = GUI.skin.label.alignment;
                GUI.skin.label.alignment = TextAnchor.UpperCenter;
                // The content area is three quarters as wide and twice as tall as the visible
                // area. The vertical scrollbar is always shown.
                dialogScroll = GUI.BeginScrollView(scrollRect, dialogScroll, textRect, false, true);
                GUI.Label(textRect, message);
                GUI.EndScrollView();
                GUI.skin.label.alignment = savedAlignment;

                GUI.skin.label.normal.textColor = prevcolor;
                GUI.skin.label.fontSize = prevfontsize;
                GUI.skin.label.alignment = prevanchor;
            }
            // Drawn last so the popup is on top of the shop and the dialog.
            Popups();
        }

        // Reports an open session whose shop has been cleared.
        if (IsOpen && shop == null)
        {
            Debug.Log("isinshop, but shop == null");
        }
    }


    /// <summary>
    /// Converts Unity's bottom-up mouse position into top-down GUI screen coordinates.
    /// </summary>
    public Vector2 getAbsMousePos()
    {
        return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
    }


    /// <summary>
    /// Draws the action popup to the right of the dialog box. With a Mode set it shows a Buy or
    /// Sell button over an Exit button, each half as tall. With no Mode it shows a single
    /// full-height Exit button.
    /// </summary>
    void drawChoicesByDialog()
    {
        // The same delay as in Popups, applied again so that a direct call also waits ClickTimeout
        // after the last press.
        if ((DateTime.Now - LastClick).TotalMilliseconds <= ClickTimeout)
        {
            return;
        }
       
        var choicesRect = new Rect(
                ShopGfx.AbsDialogRect.xMax,
                ShopGfx.AbsDialogRect.yMin,
                ShopGfx.pxPopupW,
                ShopGfx.pxPopupH);

        GUI.BeginGroup(choicesRect);
        GUI.DrawTexture(new Rect(0,0,ShopGfx.pxPopupW, ShopGfx.pxPopupH),ShopGfx.DialogBg);
        GUI.DrawTexture(new Rect(0, 0, ShopGfx.pxPopupW, ShopGfx.pxPopupH), ShopGfx.DialogFg_Original);
        string buyMode = Mode == TransactionMode.Buy ? "Buy" : "Sell";
        {
            var prevcolor = GUI.skin.label.normal.textColor;
            var prevfontsize = GUI.skin.label.fontSize;
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.fontSize = 20;
        if (Mode != TransactionMode.None)
        {
            if (GUI.Button(new Rect(0, ShopGfx.pxPopupH * 0 / 2, ShopGfx.pxPopupW, ShopGfx.pxPopupH * 1 / 2), buyMode))
            {
                if (Mode == TransactionMode.Buy)
                {
                    // Each queued shop index becomes a one-unit order for that shop item.
                    Transact(Queue.Select(i => new InventoryItem()
                    {
                        ItemID = Items[i].Item.ID,
                        Amount = 1
                    }).ToArray());
                }
                else
                {
                    // Queued inventory slots that are now empty are skipped. Every remaining slot
                    // becomes a one-unit sale.
                    Transact(Queue.Where(i => InventoryBehaviour.myInventory.Items[i] != null).Select(i => new InventoryItem()
                    {
                        ItemID = InventoryBehaviour.myInventory.Items[i].ItemID,
                        Amount = 1
                    }).ToArray());
                }
                // Restarting the timer hides the popup for ClickTimeout milliseconds, so one press
                // is not taken again on the following frames.
                LastClick = DateTime.Now;
            }

            if (GUI.Button(new Rect(0, ShopGfx.pxPopupH * 1 / 2, ShopGfx.pxPopupW, ShopGfx.pxPopupH * 1 / 2), "Exit"))
            {
                EndByUser();
                LastClick = DateTime.Now;
            }
        }
        else if (GUI.Button(new Rect(0, ShopGfx.pxPopupH * 0 / 3, ShopGfx.pxPopupW, ShopGfx.pxPopupH), "Exit"))
        {
            EndByUser();
            LastClick = DateTime.Now;
        }
            // Restores the label colour and size changed for the popup buttons on the shared skin.
            GUI.skin.label.normal.textColor = prevcolor;
            GUI.skin.label.fontSize = prevfontsize;
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Sets the dialog skin and draws the choices popup, unless a popup button was pressed within
    /// the last ClickTimeout milliseconds.
    /// </summary>
    public void Popups()
    {
        if ((DateTime.Now - LastClick).TotalMilliseconds <= ClickTimeout) 
        {
            return;
        }
       
        GUI.skin = DialogBox.Instance.skin;

        drawChoicesByDialog();
    }
    protected override void OnHUD()
    {

    }

    private void DrawShopArea()
    {
    }

    /// <summary>
    /// Looks up each style by name in the current GUI skin through GUIStyle's implicit conversion
    /// from string. The lookup runs only once, with circleStyle acting as the done flag.
    /// </summary>
    void CalculateGUIPositions()
    {
        if (circleStyle != null)
        {
            return;
        }
        circleStyle = "circle";
        overlayStyle = "windowoverlay";
        avatarBaseStyle = "basestyle";
        dialogBackground = "back1";
        choiceBackground = "back2";
        dialogStyle = "dialog";
        edgesStyle = "edges";
        nameLabelStyle = "namelabel";
        nextDialogButton = "nextButton";
        choiceTabStyle = "choiceTab";
        choiceOverlayStyle = "choiceOverlay";

        nextArrowStyle = "nextArrow";
        prevArrowStyle = "prevArrow";
        brightNextBackStyle = "brightNextBack";
        dullNextBackStyle = "dullNextBack";
    }
}
