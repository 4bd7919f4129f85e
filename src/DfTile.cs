/*
 * Draws one hotbar slot for the HotbarTile it holds. The Tile setter raises TileChanged, which
 * Awake wires to OnTileChanged to refresh the icon and tooltip and to enable or disable the
 * component. While a tile is held, Update maps its DisplayStatus onto the fill sprite and calls
 * the tile's OnUpdate. Left clicks are marked used and passed to the virtual OnLeftClick, and a
 * drag start hands the tile over as drag data.
 */
using System;
using UnityEngine;

public class DfTile : MonoBehaviour {
    public event Action TileChanged;

    [SerializeField] 
    private Color _usedColor = new Color(0,0,0,.65f);

    [SerializeField]
    private Color _waitingInputColor = new Color(0,1,0,.5f);

    [SerializeField] 
    private dfSprite _fillSprite;
    [SerializeField] 
    private dfSprite _iconSprite;
    
    private dfPanel _panel;
    private HotbarTile _tile;

    public HotbarTile Tile
    {
        get { return _tile; }
        set
        {
            // TileChanged is raised on every assignment, including repeating the same tile or
            // assigning null.
            _tile = value;
            if (TileChanged != null)
            {
                TileChanged();
            }
        }
    }

    private void Awake ()
	{
	    _panel = GetComponent<dfPanel>();
        // Tile assignments reach OnTileChanged through this subscription.
        TileChanged += OnTileChanged;
	}

	private void Update ()
	{
	    if (_tile == null)
	    {
	        // Disabling stops further Update calls until OnTileChanged re-enables the component
	        // for a new tile.
	        enabled = false;
	        return;
	    }

	    switch (_tile.DisplayStatus)
	    {
	        case HotbarTile.Status.Normal:
	            // Normal only empties the fill and leaves its color as a previous status set it.
	            _fillSprite.FillAmount = 0f;
	            break;
            case HotbarTile.Status.WaitingInput:
	            _fillSprite.Color = _waitingInputColor;
                // Opacity is taken from the color's alpha: 0.5 for waiting input and 0.65 for
                // used, by default.
                _fillSprite.Opacity = _waitingInputColor.a;
                _fillSprite.FillAmount = 1f;
	            break;
            case HotbarTile.Status.Used:
	            _fillSprite.Color = _usedColor;
	            _fillSprite.Opacity = _usedColor.a;
                _fillSprite.FillAmount = 1f;
	            break;
	    }

	    _tile.OnUpdate();
	}


    private void OnTileChanged()
    {
        if (Tile == null)
        {
            _iconSprite.IsVisible = false;
            _fillSprite.IsVisible = false;
            _panel.Tooltip = string.Empty;
            enabled = false;
        }
        else
        {
            _iconSprite.Atlas = Tile.Atlas;
            _iconSprite.SpriteName = Tile.SpriteName;
            _iconSprite.Tooltip = Tile.ToolTip;
            _iconSprite.IsVisible = true;
            _fillSprite.IsVisible = true;
            // The fill starts full for a new tile until the next Update applies its DisplayStatus.
            _fillSprite.FillAmount = 1f;
            _panel.Tooltip = Tile.ToolTip;
            enabled = true;
        }
        
    }

    public void DropTile(HotbarTile tile)
    {
        Tile = tile;
    }

    public void OnClick(dfControl control, dfMouseEventArgs args)
    {
        if (args.Buttons == dfMouseButtons.Left)
        {
            // The event is marked used before it is handed to OnLeftClick; other buttons are
            // ignored.
            args.Use();
            OnLeftClick(control, args);
        }
    }

    protected virtual void OnLeftClick(dfControl control, dfMouseEventArgs args)
    {
        
    }

    public void OnDragDrop(dfControl control, dfDragEventArgs args)
    {
    }

    public void OnDragStart(dfControl control, dfDragEventArgs args)
    {
        
        // The drag data is the HotbarTile itself, or null for an empty slot.
        args.Data = Tile;
    }
}
