/*
 * Builds a pony's horn, wings, mane, tail and worn items on a character and keeps them attached to
 * its skeleton. On Start it reads the pony data, taking it from the root
 * NetworkCharacterController if none was assigned, and spawns a horn or wings by race. It then
 * loads and colors the mane and tail, subscribes to the root InventoryBehaviour and replays every
 * item already worn. WearItem routes slot 0 to removal, slots 1 to 30 to a per-slot Apparel, and
 * higher slots to a hat stack where each hat mounts on the one below. Skinned items are bound by
 * moving their bones under same-named transforms, and Remove moves those bones back before
 * destroying the item.
 */
using System.Collections.Generic;
using UnityEngine;
using UEx;

public class CharacterAppendageSpawner : MonoBehaviour
{
	[SerializeField]
	private Transform tailMount;
	[SerializeField]
	private Transform maneMount;
	[SerializeField]
	private GameObject _hornPrefab;
	[SerializeField]
	private GameObject _wingsPrefab;
	
	private GameObject Horn;
	private GameObject Wings;

	[System.NonSerialized]
	public GameObject Mane;
	[System.NonSerialized]
	public GameObject Tail;

    [System.NonSerialized]
    public LoE.Shared.PonyData PonyData;

    private int _tailCount;
    private int _maneCount;

    /// <summary>
    /// One loaded piece (mane, tail or worn item) plus the bones it has lent to another skeleton;
    /// after Remove, rootObject is null and IsInstantiated is false.
    /// </summary>
    [System.Serializable]
	private class Apparel
    {
        public int itemId;
        protected GameObject rootObject;
        protected Transform[] bones;

        public GameObject RootObject { get { return rootObject; } }
        public bool IsInstantiated { get; protected set; }

        /// <summary>
        /// Loads the resource and attaches it under transform. In a skinned mesh, each bone whose
        /// name is found anywhere below transform is moved under that match with a zeroed local
        /// pose, so the mesh deforms with the pony. A non-skinned object is parented at zero offset
        /// to MOUNT_HEAD below transform, or to transform itself if there is none. A failed load
        /// still yields an empty placeholder, so the returned root is never null.
        /// </summary>
        public virtual GameObject Instantiate(string resourcePath, Transform transform)
        {
            var loaded = UEx.Resources.Load(resourcePath);
            if (loaded)
                rootObject = (GameObject)Object.Instantiate(loaded, transform.position, transform.rotation);
            else
                rootObject = new GameObject("broken: " + resourcePath);
            
            IsInstantiated = true;
            var ourTransform = rootObject.transform;

            var smr = rootObject.GetComponentInChildren<SkinnedMeshRenderer>();
            if (smr)
            {
                ourTransform.position = transform.position;
                ourTransform.rotation = transform.rotation;
                ourTransform.localScale = transform.localScale;

                bones = smr.bones;
                foreach (var bone in bones)
                {
                    // The newBone != bone test skips bones that already belong to the target
                    // hierarchy.
                    var newBone = transform.DeepSearch(bone.name);
                    if (newBone && newBone != bone)
                    {
                        bone.parent = newBone;
                        bone.localPosition = Vector3.zero;
                        bone.localRotation = Quaternion.identity;
                        bone.localScale = Vector3.one;
                    }
                }
                ourTransform.parent = transform;
            }
            else
            {
                Transform mainBone = transform.DeepSearch("MOUNT_HEAD");
                if (mainBone)
                    ourTransform.parent = mainBone;
                else
                    ourTransform.parent = transform;

                ourTransform.localRotation = Quaternion.identity;
                ourTransform.localPosition = Vector3.zero;
                ourTransform.localScale = Vector3.one;

                // An empty array lets Remove loop over bones without a null check.
                bones = new Transform[] { };
            }

            return rootObject;
        }

        /// <summary>
        /// The bones were moved out of the root's hierarchy, so they are pulled back under it
        /// first; otherwise they would stay on the pony's skeleton after the root is destroyed. A
        /// second call returns early because rootObject was cleared.
        /// </summary>
        public void Remove()
        {
            if (rootObject == null) return;
            var ourTransform = rootObject.transform;
            ourTransform.parent = null;
            foreach (var bone in bones)
                bone.parent = ourTransform;
            IsInstantiated = false;
            // Destruction waits 0.1 s, but IsInstantiated and RootObject already report the item
            // as gone.
            Object.Destroy(rootObject, 0.1f);
            rootObject = null;
        }
    }

    // Hats need their transform set to those of the previous hat in the spawn chain, so we
    // extend them.
    private class Hat : Apparel
    {
        /// <summary>
        /// The hat directly below in the stack; its root and bones give this hat's attachment
        /// points.
        /// </summary>
        private Hat previousHat;

        /// <summary>
        /// Used for every hat above the first. Bones are matched to transforms named NEXT_ plus the
        /// bone name, searched under the parent of the lower hat's first bone. If the lower hat has
        /// no bones, no bone is rebound and only the root is parented to the lower hat, or to its
        /// MOUNT_HEAD when non-skinned.
        /// </summary>
        public GameObject Instantiate(string resourcePath, CharacterAppendageSpawner.Hat previousHat)
        {
            this.previousHat = previousHat;

            var loaded = UEx.Resources.Load(resourcePath);

            if (loaded)
                rootObject = (GameObject)Object.Instantiate(loaded);
            else
                rootObject = new GameObject("broken apparel");

            
            IsInstantiated = true;
            var ourTransform = rootObject.transform;
            var smr = rootObject.GetComponentInChildren<SkinnedMeshRenderer>();

            Transform previousTransform = this.previousHat.RootObject.transform;

            Debug.Log("Spawned a hat. " + ourTransform + " " + smr);
            if (smr)
            {
                ourTransform.position = previousTransform.position;
                ourTransform.rotation = previousTransform.rotation;
                ourTransform.localScale = previousTransform.localScale;

                bones = smr.bones;
                foreach (var bone in bones)
                {
                    Transform newBone = null;
                    if(this.previousHat.bones.Length > 0)
                    {
                        newBone = this.previousHat.bones[0].parent.DeepSearch("NEXT_" + bone.name);
                    }
                    
                    if (newBone && newBone != bone)
                    {
                        bone.parent = newBone;
                        bone.localPosition = Vector3.zero;
                        bone.localRotation = Quaternion.identity;
                        bone.localScale = Vector3.one;
                    }
                }
                ourTransform.parent = previousTransform;
            }
            else
            {
                Debug.Log("HELLO BITCHES");
                Transform mainBone = previousTransform.DeepSearch("MOUNT_HEAD");

                if (mainBone)
                    ourTransform.parent = mainBone;
                else
                    ourTransform.parent = previousTransform;

                ourTransform.localRotation = Quaternion.identity;
                ourTransform.localPosition = Vector3.zero;
                ourTransform.localScale = Vector3.one;

                bones = new Transform[] { };
            }

            return rootObject;
        }

        /// <summary>
        /// Moves only the root under another hat; bones already rebound stay where they are.
        /// </summary>
        internal void ChangeRootHat(CharacterAppendageSpawner.Hat prevhat)
        {
            this.rootObject.transform.parent = prevhat.RootObject.transform;
        }
    }

    

    /// <summary>
    /// Indexed directly by wear slot; SpawnApparel creates each entry on first use.
    /// </summary>
    Apparel[] apparels = new Apparel[32];
	Apparel mane = new Apparel();
	Apparel tail = new Apparel();

    /// <summary>
    /// Bottom-to-top order; the last entry is the top hat that new hats stack on.
    /// </summary>
    List<CharacterAppendageSpawner.Hat> hats = new List<Hat>();

    void Awake()
    {
        FindManeAndTail();
    }

    /// <summary>
    /// Fills only mounts left empty in the inspector; the context menu also lets it run in the
    /// editor.
    /// </summary>
    [ContextMenu("Find Mane and Tail")]
	void FindManeAndTail()
    {
        if (maneMount == null)
            maneMount = transform.DeepSearch("MOUNT_HEAD");

        if (tailMount == null)
            tailMount = transform.DeepSearch("MOUNT_TAIL");
    }

	void Start ()
	{
        // PonyData may be assigned by another component before Start; otherwise it comes from the
        // character root.
        if(PonyData == null)
        {
            var ourRootControler = transform.root.GetComponent<NetworkCharacterController>();
            if (ourRootControler != null)
                PonyData = ourRootControler.ponyData;
        }
        

        if (PonyData != null)
        {
            if(_hornPrefab != null)
            {
                // The horn is mounted rigidly on the mane mount, so maneMount has to resolve for
                // unicorns and alicorns.
                if(PonyData.race == LoE.Shared.CharacterType.Unicorn || PonyData.race == LoE.Shared.CharacterType.Alicorn)
                {
                    Horn = Object.Instantiate(_hornPrefab, maneMount.position, maneMount.rotation) as GameObject;
                    Horn.transform.parent = maneMount;
                    Horn.transform.localScale = Vector3.one;

                    var resizer = Horn.GetComponent<AppendageResizer>();
                    if (resizer)
                        resizer.SetSize(PonyData.HornSize);
                    
                    var colorerH = Horn.GetComponent<HairColorer>();
                    colorerH.SetColor(PonyData.bodyColor, 0);
                }
            }

            if(_wingsPrefab != null)
            {
                if(PonyData.race == LoE.Shared.CharacterType.Pegasus)
                {
                       // Wing bones are rebound onto same-named pony bones, as in
                       // Apparel.Instantiate, before the root is parented to this object.
                       Wings = Object.Instantiate(_wingsPrefab, transform.position, transform.rotation) as GameObject;

                        var smr = Wings.GetComponentInChildren<SkinnedMeshRenderer>(); 
                        var bones = smr.bones;

                         foreach (var bone in bones)
                        {
                            var newBone = transform.DeepSearch(bone.name);
                            if (newBone && newBone != bone)
                            {
                                bone.parent = newBone;
                                bone.localPosition = Vector3.zero;
                                bone.localRotation = Quaternion.identity;
                                bone.localScale = Vector3.one;
                            }
                        }
                    Wings.transform.parent = transform;
                    Wings.transform.localScale = Vector3.one;

                    var resizer = Wings.GetComponent<AppendageResizer>();
                    if (resizer)
                        resizer.SetSize(PonyData.HornSize);

                    var colorerW = Wings.GetComponent<HairColorer>();
                    colorerW.SetColor(PonyData.bodyColor, 0);
                }
            }

            // The colorers below come from the objects these calls return; hair colors 0 and 1 go
            // to colorer channels 0 and 1 of both mane and tail.
            SpawnMane("Manes/" + CharacterPropertiesLookupTables.GetMane(PonyData.Mane));
            SpawnTail("Tails/" + CharacterPropertiesLookupTables.GetTail(PonyData.Tail));

            var maneColorer = Mane.GetComponent<HairColorer>();
            var tailColorer = Tail.GetComponent<HairColorer>();

            Color col = PonyData.hairColor0;
            maneColorer.SetColor(col, 0);
            tailColorer.SetColor(col, 0);

            col = PonyData.hairColor1;
            maneColorer.SetColor(col, 1);
            tailColorer.SetColor(col, 1);

        }
        
		var inventoryBehaviour = transform.root.GetComponent<InventoryBehaviour>();
		if(inventoryBehaviour)
		{
			// Subscribing before the loop means later changes also arrive through WearItem; the
			// loop index is passed as the wear slot.
			inventoryBehaviour.ItemWorn += WearItem;
			
			for(byte i = 0; i < inventoryBehaviour.ThisInventory.WornItems.Length; i++)
			{
				if(inventoryBehaviour.ThisInventory.WornItems[i] != null)
				{
					WearItem(inventoryBehaviour.ThisInventory.WornItems[i].ID, i);
				}
			}
		}
	}

	public void HideTail()
	{
		// Hide and Show are counted so nested hiders work: two HideTail calls need two ShowTail
		// calls before the tail reappears, and extra Show calls clamp the count at zero.
		_tailCount ++;
		Tail.SetActive(false);
	}

	public void HideMane()
	{
		_maneCount ++;
		Mane.SetActive(false);
	}

	public void ShowTail()
	{
		_tailCount = Mathf.Max(0, _tailCount - 1);
		if (_tailCount <= 0)
		{
			_tailCount = 0;
			Tail.SetActive(true);
		}
	}

	public void ShowMane()
	{
		_maneCount = Mathf.Max(0, _maneCount - 1);
		if (_maneCount <= 0)
		{
			_maneCount = 0;
			Mane.SetActive(true);
		}
	}
    
	/// <summary>
	/// Horn and wings are toggled through their HairColorer; mane, tail, apparel and hats get a
	/// SetRenderState message that no receiver has to handle; the blob shadow projector follows the
	/// same state.
	/// </summary>
	void SetRenderState(bool state)
	{
		if(Wings)
		{
			var colorer = Wings.GetComponent<HairColorer>();
			if(colorer) colorer.SetRenderState(state);
		}

		if(Horn)
		{
			var colorer = Horn.GetComponent<HairColorer>();
			if(colorer) colorer.SetRenderState(state);
		}
        if (mane != null && mane.RootObject != null)
        {
            mane.RootObject.SendMessage("SetRenderState", state, SendMessageOptions.DontRequireReceiver);
        }
        if (tail != null && tail.RootObject != null)
        {
            tail.RootObject.SendMessage("SetRenderState", state, SendMessageOptions.DontRequireReceiver);
        }
        foreach(var appy in apparels)
        {
            if (appy != null && appy.RootObject != null)
            {
                appy.RootObject.SendMessage("SetRenderState", state, SendMessageOptions.DontRequireReceiver);
            }
        }
        foreach (var hat in hats)
        {
            if (hat.RootObject != null)
                hat.RootObject.SendMessage("SetRenderState", state, SendMessageOptions.DontRequireReceiver);
        }

		var child = transform.FindChild("Blob Shadow Projector");
		
		if(child)
		{
			var proj = child.GetComponent<Projector>();
			if(proj) proj.enabled = state;
		}
	}
    

    public void SetAppendageBodyColors(Color color)
	{
		if(Wings)
        {
            var colorer = Wings.GetComponent<HairColorer>();
            if (colorer) colorer.SetColor(color);
        }

        if (Horn)
        {
            var colorer = Horn.GetComponent<HairColorer>();
            if (colorer) colorer.SetColor(color);
        }
    }

    public void SetAppendageSize(float scalar)
    {
        if(Wings)
        {
            var resizer = Wings.GetComponent<AppendageResizer>();
            if (resizer) resizer.SetSize(scalar);
        }

        if(Horn)
        {
            var resizer = Horn.GetComponent<AppendageResizer>();
            if (resizer) resizer.SetSize(scalar);
        }
    }

    /// <summary>
    /// Slot 0 takes the item off, slots 1 to 30 map to apparels entries, and 31 and above push a
    /// new hat. Example: item 12 in slot 5 replaces whatever sits in apparels[5].
    /// </summary>
    void WearItem(int itemId, byte wearSlot)
	{
		if(wearSlot == 0)
		{
            RemoveItem(itemId, wearSlot);
        }
		else if(wearSlot < 31)
		{
            SpawnApparel(itemId, wearSlot);
        }
        else if(wearSlot >= 31)
        {
            AddHat(LoE.Data.StaticData.Items[itemId].ResourcePath, itemId, wearSlot);
        }
	}

    /// <summary>
    /// Takes the item off wherever it appears: every apparel slot and every hat with that id.
    /// </summary>
    void RemoveItem(int itemID, byte slot)
    {
        for (var i = 0; i < apparels.Length; i++)
        {
            if (apparels[i] != null)
            {
                if (apparels[i].itemId == itemID && apparels[i].IsInstantiated == true)
                    apparels[i].Remove();

            }
        }

        // Surviving hats are reattached to the previous surviving hat, so the stack closes the gap
        // left by a removed hat; a new bottom hat goes on the mane mount (or the pony), as the first does.
        Hat prevHat = null;
        foreach (var hat in hats)
        {
            if (hat != null)
            {
                if (hat.itemId == itemID)
                    hat.Remove();
                else
                {
                    if (prevHat != null)
                        hat.ChangeRootHat(prevHat);
                    else if (hat != hats[0])
                        hat.RootObject.transform.parent = maneMount ? maneMount : transform;

                    prevHat = hat;
                }

            }
        }

        // Removed hats have a null RootObject, so this drops exactly those removed above.
        hats.RemoveAll(h => h.RootObject == null);
    }

	public GameObject SpawnTail(string tailPath)
	{
        if (tail.IsInstantiated)
            tail.Remove();
        
        // Replaces any previous tail and exposes the new object through Tail, which HideTail and
        // ShowTail use.
        return Tail = tail.Instantiate(tailPath, tailMount);
    }

	public GameObject SpawnMane(string manePath)
	{
        if (mane.IsInstantiated)
            mane.Remove();

        return Mane = mane.Instantiate(manePath, maneMount);
    }

    /// <summary>
    /// The slot's Apparel object is reused across items; the old item is removed before the new one
    /// is loaded under the pony's own transform.
    /// </summary>
    GameObject SpawnApparel(int itemId, byte wearSlot)
    {
        var appy = apparels[wearSlot];
        if (appy == null)
        {
            appy = new Apparel();
            apparels[wearSlot] = appy;
        }

        string apparelPath = LoE.Data.StaticData.Items[itemId].ResourcePath;

        if (appy.IsInstantiated)
            appy.Remove();

        appy.itemId = itemId;
        return appy.Instantiate(apparelPath, transform);
    }

    /// <summary>
    /// The first hat uses the base Apparel.Instantiate with the pony's transform, since Hat's own
    /// overload accepts only a Hat; each later hat goes on the current top hat.
    /// </summary>
    public GameObject AddHat(string hatPath, int itemId, byte wearSlot)
    {
        Hat hat = new Hat();
        hat.itemId = itemId;
        GameObject hatObject;
        if (hats.Count > 0)
        {
            hatObject = hat.Instantiate(hatPath, hats[hats.Count - 1]);
        }
        else
        {
            hatObject = hat.Instantiate(hatPath, transform);
        }
        hats.Add(hat);

        return hatObject;
    }
    /// <summary>
    /// Pops only the top hat; lower hats keep their attachment.
    /// </summary>
    public void RemoveTopHat()
    {
        if (hats.Count == 0)
            return;
        hats[hats.Count-1].Remove();
        hats.RemoveAt(hats.Count - 1);
    }
}
