/*
 * Shows a hotbar of 100 tiles in a horizontal scroll panel, split into ten groups of ten that the
 * scroll snaps between, along with the local player's health, energy and name. Awake creates the
 * tiles and binds the keys "slot0" to "slot9". Update turns the scroll position into _slotGroup,
 * which those key callbacks read to pick a tile in the visible group.
 */
using PNet;
using UnityEngine;

public class DfHotBar : MonoBehaviour
{
    private const int SLOTS_PER_ROW = 10;
    private const int NUM_OF_ROWS = 10;
    private const int TOTAL_SLOTS = SLOTS_PER_ROW * NUM_OF_ROWS;

    [SerializeField] 
    private dfSlider _healthSlider;

    [SerializeField]
    private dfSlider _energySlider;

    [SerializeField]
    private dfScrollPanel _itemsScroll;

    [SerializeField]
    private dfScrollbar _itemScrollBar;

    [SerializeField] 
    private GameObject _itemPrefab;

    [SerializeField]
    private dfLabel _scrollSlotCountDisplay;

    [SerializeField] 
    private dfLabel _nameLabel;

    [SerializeField]
    private float _groupWidth;

    private DfHotbarTile[] slots;

    private static DfHotBar _instance;

    private int _slotGroup;

    public static DfHotBar Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        _itemsScroll.ScrollPositionChanged += ScrollPositionChanged;
        // Each wheel step or increment is a third of a group; for example, _groupWidth 300 gives
        // 100, so three steps cross one group. The wheel amount uses integer division.
        _itemsScroll.ScrollWheelAmount = (int)_groupWidth / 3;
        _itemScrollBar.IncrementAmount = (int)_groupWidth / 3f;

        slots = new DfHotbarTile[TOTAL_SLOTS];
        for (int i = 0; i < TOTAL_SLOTS; i++)
        {
            // Tiles are stored in creation order, so a tile's index is its group times 10 plus its
            // position in the group.
            slots[i] = _itemsScroll.AddPrefab(_itemPrefab).GetComponent<DfHotbarTile>();
        }
        RegisterCommands();
    }

    private void RegisterCommands()
    {
        for (int i = 0; i < SLOTS_PER_ROW; i++)
        {
            // A per-iteration copy, so each callback keeps its own slot rather than sharing the
            // loop variable.
            int slot = i;
            int keyNumber = (slot + 1) % 10; //Give a 0-9 range instead of 1-10
            KeyCallback.Instance.RegisterToKey("slot" + keyNumber, KeyEvent.Up,
                () =>
                {
                    // The group is read when the key is released; for example, group 2 with key
                    // "slot3" (slot 2) clicks tile 22.
                    int slotIndex = _slotGroup*SLOTS_PER_ROW + slot;
                    // A synthesized left-button event, so DfTile.OnClick passes its button check.
                    slots[slotIndex].OnClick(null,new dfMouseEventArgs(null,dfMouseButtons.Left,1, new Ray(), new Vector2(),0));
                });
        }
    }

    public void AddSlot(HotbarTile tile)
    {
        for (int i = 0; i < TOTAL_SLOTS; i++)
        {
            // The first empty slot gets the tile; if all 100 slots are filled, nothing is placed.
            if (slots[i].Tile == null)
            {
                slots[i].DropTile(tile);
                return;
            }
        }
    }

    public void SetName(string name)
    {
        _nameLabel.Text = name;
    }

    private void OnDestroy()
    {
        _instance = null;
        _itemsScroll.ScrollPositionChanged -= ScrollPositionChanged;

    }

    private void Update()
    {
        _healthSlider.Value = Player.local.combat.Health.Ratio;
        _energySlider.Value = Player.local.combat.Energy.Ratio;
        // Rounded to the nearest group, and the label shows it 1-based.
        _slotGroup = Mathf.RoundToInt(_itemsScroll.ScrollPosition.x / _groupWidth);
        _scrollSlotCountDisplay.Text = (_slotGroup + 1).ToString();
    }

    private bool _isSettingPosition;
    public void ScrollPositionChanged(dfControl control, Vector2 value)
    {
        if (!enabled)
        {
            return;
        }

        // Setting ScrollPosition below can raise this event again, and the flag makes that nested
        // call return. The finally block clears the flag even if the setter throws.
        if (_isSettingPosition)
            return;

        _isSettingPosition = true;
        try
        {
            var pos = _itemsScroll.ScrollPosition;
            // Example with _groupWidth 300: x 420 rounds to group 1 and snaps to 300, while x 480
            // rounds to group 2 and snaps to 600.
            if (pos.x % _groupWidth != 0)
            {
                _slotGroup = Mathf.RoundToInt(pos.x / _groupWidth);
                var xPos = _slotGroup * _groupWidth;
                _itemsScroll.ScrollPosition = new Vector2(xPos, pos.y);
            }
        }
        finally
        {
            _isSettingPosition = false;
        }
    }

    public void ClearSlots()
    {
        for (int i = 0; i < TOTAL_SLOTS; i++)
        {
            // Null goes through the Tile setter, which hides each tile's icon and disables it.
            slots[i].DropTile(null);
        }
    }
}
