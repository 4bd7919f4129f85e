/*
 * Shows one inventory item as an icon sprite and an amount label, both found by child name at
 * Start and refreshed each frame from InvItem. Awake scans the RightInteractBehaviour components
 * on the same object and assigns those flagged Left or Right to LeftInteract and RightInteract.
 * While the item has a definition, each frame sets the icon from its Icon, the label from its
 * Amount, and every interact component's name from its Name. The scroll panel assigns InvItem and
 * ItemSlot.
 */
using System;
using System.Linq;
using UnityEngine;
using LoE.Shared;

[RequireComponent(typeof(dfTextureSprite))]
public class InventorySlotButtonBehaviour : MonoBehaviour
{
    public InventoryItem InvItem = new InventoryItem()
    {
        ItemID = 1,
        Amount = -1
    };
    private static int cnt = 0;
    /// <summary>
    /// The static counter gives each instance a distinct number in creation order: 0, 1, 2 and so
    /// on.
    /// </summary>
    private int isbID = cnt++;

    /// <summary>
    /// The index of this slot in the inventory panel.
    /// </summary>
    [NonSerialized]
    public int ItemSlot;


    public RightInteractBehaviour LeftInteract;

    public RightInteractBehaviour RightInteract;

    private dfPanel        panel;
    private dfSprite       itmSprite;
    private dfLabel        lblAmount;
 
    private bool    doneityet = false;
    
    private RightInteractBehaviour[] interacts;


    private void Awake()
    {
        panel = GetComponent<dfPanel>();
        interacts = GetComponents<RightInteractBehaviour>();
        foreach (RightInteractBehaviour rb in interacts)
        {
            // A component with both flags set fills both fields, and a later match replaces an
            // earlier one after the warning.
            if (rb.Left)
            {
                if (LeftInteract != null)
                {
                    Debug.LogWarning("duplicate left interact on invslotbuttonbeh");
                }
                LeftInteract = rb;
            }
            if (rb.Right)
            {
                if (RightInteract != null)
                {
                    Debug.LogWarning("duplicate right interact on invslotbuttonbeh");
                }
                RightInteract = rb;
            }
        }
        if (RightInteract == null)
        {
            Debug.LogWarning("No rightinteract on invslotbutton");
        }

        if (LeftInteract == null)
        {
            Debug.LogWarning("No leftinteract on invslotbutton");
        }

        if (RightInteract != null && LeftInteract != null)
        {
            Debug.Log("Neither left nor right interact of invslotbutton was null");
        }
    }
    private void Start()
    {
        // First() throws if no child has that name, so the slot prefab must contain FgSprite and
        // lblAmount.
        itmSprite = (dfSprite)panel.Controls.Where(ctrl => ctrl.name == "FgSprite").First();
        lblAmount = (dfLabel)panel.Controls.Where(ctrl => ctrl.name == "lblAmount").First();
        itmSprite.Atlas = InventoryBehaviour.DfItemAtlas;
    }

    private void Update()
    {
        // A non-null InvItem whose Item is null matches neither branch, so the display keeps its
        // last values.
        if (itmSprite != null && InvItem != null && InvItem.Item != null)
        {
            // Values are compared before they are assigned, so the sprite and label only change
            // when the item does.
            if (itmSprite.SpriteName != InvItem.Item.Icon.ToString())
            {
                itmSprite.SpriteName = InvItem.Item.Icon.ToString();
            }
            if (lblAmount.Text != InvItem.Amount.ToString())
            {
                lblAmount.Text = InvItem.Amount.ToString();
            }

            foreach (RightInteractBehaviour rib in interacts)
            {
                rib.interactionName = InvItem.Item.Name;
            }
        }
        else if (InvItem == null && lblAmount.Text != String.Empty)
        {
            // A null item shows no icon and the label text Empty.
            itmSprite.SpriteName = string.Empty;
            // "Empty" is not an empty string, so the label check stays true and this branch runs
            // again every frame while InvItem is null.
            lblAmount.Text = "Empty";
        }
    }

    private void LateUpdate()
    {
        
    }

    private void OnGUI()
    {
    }
}
