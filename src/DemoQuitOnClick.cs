using UnityEngine;

/// <summary>
/// Simple example script which demonstrates how you can hook a quit function up to an on click event of a control
/// </summary>
#if UNITY_3_5
[AddComponentMenu( "Daikon Forge/Examples/Game Menu/Quit On Click" )]
#else
[AddComponentMenu("Daikon Forge/Examples/Game Menu/Quit On Click")]
#endif
public class DemoQuitOnClick : MonoBehaviour
{

	private void OnClick( dfControl sender, dfMouseEventArgs args )
	{

		// Exit the application
		Application.Quit();

	}

}
