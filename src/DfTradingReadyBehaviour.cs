/*
 * Ties a checkbox to the trade ready state: clicking sends a request to TradingController, and
 * Update overwrites the checkbox from the controller's state every frame while trading. With Final
 * set, it handles the final confirmation, shown and enabled only once both sides are ready.
 */
using UnityEngine;

public class DfTradingReadyBehaviour : MonoBehaviour
{
	public bool Final;

	private dfCheckbox _checkbox;
	private RightInteractBehaviour interact;


	private void Awake()
	{
		interact = GetComponent<RightInteractBehaviour>();
		interact.AddMenuOption(new InteractActionReturn() {
			Title = "Check",
			OnClick = click
		});
	}

	// Use this for initialization
	void Start ()
	{
		_checkbox = GetComponent<dfCheckbox>();
		
		gameObject.GetComponent<RightInteractBehaviour>().AddMenuOption(new InteractActionReturn()
		{
			Title = string.Empty,
			OnClick = click
		});
	}

	void click ()
	{
		// The checkbox's current state picks the request: unchecked asks to become ready, checked
		// asks to withdraw.
		if (!_checkbox.IsChecked)
		{
			if (!Final)
			{
				TradingController.SendReady();
			}
			else
			{
				TradingController.SendFinalReady();
			}
		}
		else
		{
			if (!Final)
			{
				TradingController.SendUnready();
			}
			else
			{
				TradingController.SendUndoFinalReady();
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (!TradingController.Trading)
		{
			return;
		}

		if (Final)
		{
			_checkbox.IsEnabled = TradingController.MeReady && TradingController.ThemReady;
			_checkbox.IsVisible = TradingController.MeReady && TradingController.ThemReady;
			_checkbox.IsChecked = TradingController.MeReadyFinal;
		}
		else
		{
			_checkbox.IsChecked = TradingController.MeReady;
		}
	}
}
