/*
 * Binds a server entry to a dfButton label. On click it passes the entry and the last login data
 * to TwilightSparkle.ChoseServer, and it hides the root container if that returns true.
 */
using UnityEngine;

public class ServerListingButton : MonoBehaviour {

	private ServerInfo _serverInfo;
	
	public ServerInfo ServerInfo {
		get { return _serverInfo; }
		set
		{
			_serverInfo = value;
			// Before Awake, _button is null, so Awake applies the name instead.
			if (_button) {
				_button.Text = _serverInfo.Name;
			}
		}
	}
	
	private dfButton _button;
	
	public void Awake() {
		_button = GetComponent<dfButton>();
		if(this.ServerInfo != null)
		{
			_button.Text = this.ServerInfo.Name;
		}
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		if (TwilightSparkle.ChoseServer(this.ServerInfo, TwilightSparkle.lastLoginData)) {
			Debug.Log(TwilightSparkle.lastLoginData.username);
			_button.GetRootContainer().Hide();
		}
	}
}
