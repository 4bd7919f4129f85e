/*
 * Shows one menu panel and switches to a submenu on request: on Awake it hands itself to each
 * DfMenuItem beneath it and shows itself if marked as the first menu.
 */
using UnityEngine;


[RequireComponent(typeof(dfControl))]
public class DfMenu : MonoBehaviour
{
	[SerializeField]
	protected bool _isFirstMenu;

	private dfControl _container;

	private void Awake ()
	{
		_container = GetComponent<dfControl>();
	    var menuItems = GetComponentsInChildren<DfMenuItem> ();

	    foreach (var v in menuItems)
	    {
	        v.SetMenu (this);
	    }

		if (_isFirstMenu) {
			_container.Show ();
		}
	}

	public void OpenMenu (DfMenu subMenu)
	{
		_container.Hide ();
		subMenu._container.Show ();
	}

}
