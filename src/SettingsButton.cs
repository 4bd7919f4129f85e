/*
 * Flips the open flag on the serialized menu each time Click is called.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
    [SerializeField] private Menu _menu;

    public void Click()
    {
        _menu.isOpen = !_menu.isOpen;
    }
}
