using LoE.Shared;
using LoE.Shared.DataTypes;
using Lidgren.Network;
using PNet;
using PNetU;
using UnityEngine;

/// <summary>
/// The root of every character. It holds the pony data that came with the character's network view,
/// builds the character model from it, and once the character is ready makes it a Player (the local
/// one when the view is ours). In single-player GameManager sets ponyData and calls the two
/// non-public steps itself.
/// </summary>
public class NetworkCharacterController : MonoBehaviour
{
	private const byte SetPositionRpc = 201;
	private static readonly Color FriendColor = new Color(0.4f, 1f, 0.4f);

	public PonyData ponyData;
	public PNetU.NetworkView netview;
	public GameObject ModelObject;
	public bool locked;
	public Vector3 lastLoc;
	public FarmingPoint ActiveFarmPoint;
	public ShopPoint ActiveShopPoint;

	private Player player;

	void Awake()
	{
		netview = GetComponent<PNetU.NetworkView>();
		netview.OnFinishedCreation += OnNetworkCreated;
		netview.SubscribeMarkedRPCsOnComponent(this);
	}

	void OnNetworkCreated()
	{
		// In multiplayer the pony data is the view's instantiation data.
		if (netview.InstantiateData == null)
			return;
		ponyData = new PonyData();
		ponyData.OnDeserialize(netview.InstantiateData);
		ApplyNetworkCharacter();
		FinishedCreating();
	}

	/// <summary>Names the character and builds its model from the pony data.</summary>
	void ApplyNetworkCharacter()
	{
		gameObject.name = ponyData.name;
		if (ModelObject != null)
			Destroy(ModelObject);
		var model = CharacterPropertiesLookupTables.GetCharacterModel(ponyData);
		if (model == null)
			return;
		ModelObject = (GameObject)Instantiate(model);
		ModelObject.transform.localScale = Vector3.one * ponyData.BodySize;
		ModelObject.transform.SetParent(transform, false);
		// The footstep sounds and dust join the model's feet.
		SendMessage("FinishedCreatingModel", ModelObject, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The character is ready: it becomes a Player, the local one when its view is ours, and then
	/// the game's in-game objects come on.</summary>
	void FinishedCreating()
	{
		player = new Player(gameObject);
		// Only our own pegasus flies on our input, and only our camera shows and takes world clicks.
		GetComponent<PegasusFlying>().enabled = netview.IsMine && ponyData.race == CharacterType.Pegasus;
		var mainCamera = GetComponent<MainCamera>();
		mainCamera.enabled = mainCamera.PonyCamera.enabled = netview.IsMine;
		if (netview.IsMine)
		{
			Player.local = player;
			if (MinimapCamera.Instance != null)
				MinimapCamera.Instance.SetCameraTarget(gameObject);
			if (GameManager.instance != null)
				GameManager.instance.OnSpawning();
			if (DfHotBar.Instance != null)
				DfHotBar.Instance.SetName(ponyData.name);
		}
		Player.ByName[ponyData.name] = player;

		var overHead = GetComponent<OverHeadTextHandler>();
		if (overHead != null)
			overHead.SetName(ponyData.name);
	}

	[Rpc(SetPositionRpc)]
	void SetPosition(NetIncomingMessage msg)
	{
		transform.position = Vector3Serializer.Deserialize(msg);
	}

	public void SetRenderingState(bool visible)
	{
		foreach (var r in GetComponentsInChildren<Renderer>(true))
			r.enabled = visible;
	}

	/// <summary>Friends' names show in the friend colour.</summary>
	public void SetFriendState(OnlineStatus status)
	{
		var overHead = GetComponent<OverHeadTextHandler>();
		if (overHead != null)
			overHead.SetColor(status == OnlineStatus.Online || status == OnlineStatus.Friended ? FriendColor : Color.white);
	}

	void OnDestroy()
	{
		if (player == null)
			return;
		if (player == Player.local && GameManager.instance != null)
			GameManager.instance.OnLeaving();
		Player.Players.Remove(player);
		Player named;
		if (Player.ByName.TryGetValue(ponyData.name, out named) && named == player)
			Player.ByName.Remove(ponyData.name);
	}
}
