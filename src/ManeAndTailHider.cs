/*
 * Hides the tail and/or mane of the owning character's model when this object starts, and shows
 * the same appendages again when it is destroyed.
 */
using LoE.Data;
using UnityEngine;

public class ManeAndTailHider : MonoBehaviour
{
    [SerializeField] private bool _hideTail;
    [SerializeField] private bool _hideMane;
    private CharacterAppendageSpawner _appendageSpawner;

	private void Start ()
	{
	    // The appendage spawner is found through the root's NetworkCharacterController model.
	    _appendageSpawner = transform.root.GetComponent<NetworkCharacterController>().ModelObject.GetComponent<CharacterAppendageSpawner>();
        Hide();
	}

    private void OnDestroy()
    {
        Show();
    }

    private void Hide()
    {
        if (_hideTail)
        {
            _appendageSpawner.HideTail();
        }
        if (_hideMane)
        {
            _appendageSpawner.HideMane();
        }
    }

    private void Show()
    {
        if (_hideTail)
        {
            _appendageSpawner.ShowTail();
        }
        if (_hideMane)
        {
            _appendageSpawner.ShowMane();
        }
    }

}
