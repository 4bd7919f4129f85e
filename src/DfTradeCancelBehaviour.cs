using UnityEngine;

public class DfTradeCancelBehaviour : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// This needs a dfButton on the same object; if there is none, Start throws.
		gameObject.GetComponent<dfButton>().Click += DfTradeCancelBehaviour_Click;
	}

	void DfTradeCancelBehaviour_Click (dfControl control, dfMouseEventArgs mouseEvent)
	{
		TradingController.SendCancel(null);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
