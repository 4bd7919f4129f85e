using LoE.Data;

using PNet;

using System.Globalization;

using UnityEngine;

/// <summary>
/// the behaviour that handles shopping
/// </summary>
[AddComponentMenu("PNet/Shopping Trigger")]
[RequireComponent(typeof(Collider))]
public class ShopPoint : NetworkedSceneObject
{
    [SerializeField]
    private int _shopId;

    /// <summary>
    /// The menu option is added once, in Awake, so every use of it goes through Shop.
    /// </summary>
    void Awake()
    {
        var behaviour = GetComponent<RightInteractBehaviour>();
        if (behaviour != null)
        {
            behaviour.AddMenuOption(new InteractActionReturn { Title = "Shop", OnClick = Shop });
        }
    }

    /// <summary>
    /// serializes the shop id for network serialization
    /// </summary>
    /// <returns></returns>
    protected override string SerializeObjectData()
    {
        // Invariant culture keeps the id text the same on every locale.
        return _shopId.ToString(CultureInfo.InvariantCulture);
    }

    //registers the shop command and launches an rpc
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == Player.local.gameObject)
        {
            Debug.Log("entered shop point " + _shopId);
            
            // Records which shop point the local player is standing in.
            Player.local.ncc.ActiveShopPoint = this;

            // /shop exists only while inside. Leaving removes it, and re-entering registers it
            // again.
            CommandHandler.Register("/shop", true, (s)=> {
                Shop();
                return "Shop point";
            });
            
            RPC(1);
        }
    }

    public void UseTrigger()
    {
        RPC(2);
    }

    //launches an rpc and removes the shop command
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == Player.local.gameObject)
        {
            Debug.Log("left shop point " + _shopId);
            RPC(10);
            // Removes the command registered on entry.
            CommandHandler.RemoveCommand("/shop");
        }
    }

    /// <summary>
    /// launches an rpc that adds the shop menu to the ui
    /// </summary>
    public void Shop()
    {
        RPC(3);
        Debug.Log("primaryevent rpc sent");
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f, "icon_pickaxe.png");
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, 1.4142f);
    }
}
