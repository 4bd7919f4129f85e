/*
 * Lets the local player pick up a networked item either by walking into its trigger or through a
 * "Pick up" menu option; both paths send a TakeItem RPC to the server.
 */
using PNetU;
using UnityEngine;

[RequireComponent(typeof(PNetU.NetworkView))]
public class PickupableItem : MonoBehaviour
{
	PNetU.NetworkView _view;
	RightInteractBehaviour _interact;

	void Awake()
	{
		_view = GetComponent<PNetU.NetworkView>();
		_interact = GetComponent<RightInteractBehaviour>();
		if (_interact)
			_interact.AddMenuOption(new InteractActionReturn { Title = "Pick up", OnClick = PickUp });
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject == Player.local.gameObject)
		{
			PickUp();
		}
	}

	public void PickUp()
	{
		_view.RPC((byte)ItemRPCs.TakeItem, UnityEngine.RPCMode.Server);
	}
}
