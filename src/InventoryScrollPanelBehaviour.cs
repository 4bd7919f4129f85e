/*
 * Keeps a scroll panel filled with one slot control per entry of Items, each built from a prefab
 * loaded in Awake. A rebuild destroys the old slot objects, clears the panel and creates a slot
 * for every entry, null ones included. It records each slot's index, maps non-null items to their
 * slot behaviours and then calls OnRefresh. Rebuilds happen at Start, and in Update whenever the
 * slot count differs from Items.Length or the rebuild flag is set. Every frame, Update also sizes
 * the panel to its parent and pushes each array entry into its slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LoE.Shared;

[RequireComponent(typeof(dfScrollPanel))]
public class InventoryScrollPanelBehaviour : MonoBehaviour
{
    private dfScrollPanel    _scrollPanel;

    private Action _onRefresh;

    public Action OnRefresh
    {
        get
        {
            return (_onRefresh);
        }
        set
        {
            _onRefresh = value;
            // Setting the callback forces a rebuild on the next Update, so the new callback runs
            // once the slots are rebuilt.
            _doItemsToSlots = true;
            Debug.Log("OnRefresh assigned");
        }
    }

    public InventoryItem[] Items;
    private GameObject _slotPrefab;

    public Dictionary<InventoryItem, InventorySlotButtonBehaviour> ItemsToBehaviours;

    public bool InvalidateSlots()
    {
        try
        {
            return itemsToSlots();
        }
        catch (Exception)
        {
            Debug.Log("InvalidateSlots failed");
            return false;
        }
    }

    private bool itemsToSlots()
    {
        Debug.Log("itemsToSlots()");
        if (_slots == null) return false;
        if (_scrollPanel == null) return false;
        foreach (InventorySlotButtonBehaviour isb in _slots)
        {
            if (isb != null)
            {
                try
                {
                    Destroy(isb.gameObject);
                }
                catch (Exception)
                {

                }
            }
        }

        _slots = new List<InventorySlotButtonBehaviour>();
        _scrollPanel.Controls.Clear();
        int i = 0;
        // The map is replaced with a new dictionary on every rebuild, so it only reflects the
        // current Items.
        ItemsToBehaviours = new Dictionary<InventoryItem, InventorySlotButtonBehaviour>();
        if (Items == null) { Debug.Log("Null items"); return false; }
        foreach (InventoryItem item in Items)
        {
            GameObject newSlot = (GameObject)Instantiate(_slotPrefab);
            dfControl newSlotControl      = newSlot.GetComponent<dfControl>();
            InventorySlotButtonBehaviour newSlotIsb = newSlotControl.GetComponent<InventorySlotButtonBehaviour>();
            newSlotIsb.InvItem  = item;
            // ItemSlot is the position in Items, and null entries count too: for [a, null, b], b
            // gets slot 2.
            newSlotIsb.ItemSlot = i;
            if (item != null)
            {
                // Null entries get a slot but no map entry, and an item that appears twice keeps
                // only its last slot.
                ItemsToBehaviours[item] = newSlotIsb;
                Debug.Log("itm rightinter null?: " + (newSlotIsb.RightInteract == null));
            }
            _scrollPanel.AddControl(newSlotControl);
            newSlotControl.transform.parent = _scrollPanel.transform;
            _slots.Add(newSlotIsb);
            i++;
        }
        if (OnRefresh != null)
        {
            Debug.Log("Not null onrefresh");
            // Runs after every slot is built and mapped, so the callback can look slots up in
            // ItemsToBehaviours.
            OnRefresh();
            Debug.Log("Success");
        }
        else
        {
            Debug.Log("Null onrefresh");
        }
        return true;
    }

    private void Awake()
    {
        _slotPrefab = (GameObject)Resources.Load("GUI/Inventory/DfInventorySlot");
        _scrollPanel = GetComponent<dfScrollPanel>();
        Debug.Log("invsc cam: " + (bool)_scrollPanel.camera); 
        _scrollPanel.AutoLayout = true;
        _scrollPanel.WrapLayout = true;
        Debug.Log("InvScrollPanel start");
    }

    private List<InventorySlotButtonBehaviour> _slots = new List<InventorySlotButtonBehaviour>();

    private bool _doItemsToSlots = false;

    private void Start()
    {
        itemsToSlots();
    }

    private void Update()
    {
        _scrollPanel.Size    = _scrollPanel.Parent.Size;
        _scrollPanel.MaximumSize = new Vector2(_scrollPanel.Width, _scrollPanel.MaximumSize.y);
        if (Items == null) { return; }
        if (_slots.Count != Items.Length) { Debug.Log("_slots.count != items.length"); _doItemsToSlots = true; }
        // The flag becomes the negation of the result, so a failed rebuild leaves it true and the
        // rebuild is retried next frame.
        if (_doItemsToSlots) { Debug.Log("_doItemsToSlots = " + (_doItemsToSlots = !itemsToSlots())); }
        // Replacing an element of Items without changing the array length reaches its slot here,
        // with no rebuild.
        for (int i = 0; i < Items.Length; i++)
        {
            _slots[i].InvItem = Items[i];
        }
    }
}
