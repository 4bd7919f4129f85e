/*
 * Waits each frame until the local inventory exists, then does a one-time setup. It gives the
 * inventory items to the child scroll pane and registers a refresh callback that adds a "Wear"
 * right-click option to each item. It also looks for the "lblBits" label among the container's
 * direct controls. After setup, every frame copies the inventory's Bits count into that label.
 */
using System;

using System.Linq;

using LoE.Shared;

using UnityEngine;

[RequireComponent(typeof(dfControl))]
public class DfInventoryHUDBehaviour : MonoBehaviour
{
    private dfControl _container;
    private dfLabel _bitsLabel;

    private void Awake()
    {
        Debug.Log("DfInventoryHUDBehaviour instantiated");
    }

    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// Guards the one-time setup in Update; it stays false until InventoryBehaviour.myInventory is
    /// non-null, so setup is retried every frame until then.
    /// </summary>
    private bool started = false;

    // Update is called once per frame
    void Update ()
    {
        if (!started)
        {
            if (InventoryBehaviour.myInventory != null)
            {
                Debug.Log("DfInventoryHudBehaviour starting");
                var pane = this.GetComponentInChildren<InventoryScrollPanelBehaviour>();
                pane.Items = InventoryBehaviour.myInventory.Items;

                // Runs whenever the pane refreshes; null slots are skipped, and each remaining
                // item's behaviour is looked up in ItemsToBehaviours to attach menu options.
                pane.OnRefresh = new Action(() =>
                {
                    Debug.Log("Pane onRefresh");
                    foreach (var v in pane.Items)
                    {
                        if (v == null)
                            continue;
                        var beh = pane.ItemsToBehaviours[v];

                        var lefti = beh.LeftInteract;

                        if (lefti == null)
                        {
                            Debug.LogWarning("Null LeftInteract of item " + v.Item.Name);
                            var comps = beh.gameObject.GetComponents<RightInteractBehaviour>();
                            Debug.Log("--len:" + comps.Length);
                        }

                        var righti = beh.RightInteract;
                        if (righti == null)
                        {
                            Debug.LogWarning("Null RightInteract of item " + v.Item.Name);
                        }
                        else
                        {
                            righti.AddMenuOption(new InteractActionReturn()
                            {
                                Title = "Wear",
                                OnClick = () =>
                                {
                                    // beh is captured by the closure, so ItemSlot is read when the
                                    // option is clicked, then narrowed to a byte.
                                    InventoryBehaviour.myInventoryBehaviour.WearItem((byte)beh.ItemSlot);
                                }
                            });
                            Debug.Log("Added right menu option to " + v.Item.Name);
                        }
                    }
                });

                _container = GetComponent<dfControl>();

                // First throws when no direct control is named "lblBits", and the cast throws if
                // that control is not a dfLabel; either way the catch leaves _bitsLabel null and
                // the per-frame update below is skipped.
                try
                {
                    _bitsLabel = (dfLabel) _container.Controls.Where(ctrl => ctrl.name == "lblBits").First();
                }
                catch (Exception)
                {
                    Debug.LogWarning("Error: Bits label not present in DfInventoryHUDBehaviour");
                }
                started = !started;
            }
        }

        if (_bitsLabel != null)
        {
            _bitsLabel.Text = InventoryBehaviour.myInventory.Bits.ToString();
        }
	}
}
