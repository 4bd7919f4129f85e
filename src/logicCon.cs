/*
 * Runs two-player checkers on an 8-by-8 board of 1.25-unit cells centred on the origin, red moving
 * toward +z and black toward -z. Each frame a mouse raycast snaps to a cell; a click selects a
 * piece of the side to move, and a later click on an empty dark cell sends that piece a "move"
 * message for a single step or a capture. turn, selected and jumped persist across frames, and
 * jumped holds the selection through a capture chain.
 */
using UnityEngine;

public class logicCon : MonoBehaviour {
	public Transform selectedLight;
	RaycastHit hit;
	Transform selected;
	/// <summary>
	/// true means red is to move.
	/// </summary>
	bool turn = true;
	bool jumped = false;
	public GUIStyle redStyle, blackStyle;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
		// Space passes the turn and also ends a capture chain, but only while both colours still
		// have pieces.
		if(Input.GetKeyDown(KeyCode.Space) && GameObject.FindGameObjectsWithTag("red").Length > 0 && GameObject.FindGameObjectsWithTag("black").Length > 0){
			turn=!turn;
			selected = null;
			jumped = false;
		}
		if(Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition),out hit)){
			// Snaps the hit to the nearest cell centre: x = 1.0 gives 1.625 / 1.25 = 1.3, rounded
			// to 1, so 1.25 - 0.625 = 0.625.
			Vector3 closeness = new Vector3(Mathf.Round((hit.point.x+0.625f)/1.25f)*1.25f-0.625f,0.2f,Mathf.Round((hit.point.z+0.625f)/1.25f)*1.25f-0.625f);
			// An even column-minus-row count picks out the dark squares.
			if((((closeness.x+4.375f)/1.25f-(closeness.z+4.375f)/1.25f)%2 == 0) && Input.GetMouseButtonDown(0) && selected != null){
				// Reuses hit for a downward probe from y = 1 at the cell centre, to find what
				// occupies the target.
				Physics.Raycast(new Vector3(closeness.x,1,closeness.z), Vector3.down, out hit);
				if(hit.transform.tag != "red" && hit.transform.tag != "black"){
					// One diagonal step is about 1.77 units, under 1.8; non-kings must move
					// forward for their colour, and no single step is allowed mid-chain.
					if(!jumped&&Vector3.Distance(selected.position,closeness) < 1.8f && ((closeness.z > selected.position.z && turn)||(closeness.z < selected.position.z && !turn)||selected.GetComponent<gamePieceLogic>().king)){
						selected.SendMessage("move", closeness);
						selected = null;
						turn=!turn;
						jumped = false;
					}else if(Vector3.Distance(selected.position,closeness) < 3.6f && ((closeness.z > selected.position.z && turn)||(closeness.z < selected.position.z && !turn)||selected.GetComponent<gamePieceLogic>().king)){
						// Probes the cell halfway between start and target for an opposing piece.
						Physics.Raycast((selected.position + (closeness-selected.position)/2+Vector3.up),Vector3.down, out hit);
						if((hit.transform.tag == "red" && !turn)||(hit.transform.tag == "black" && turn)){
							// Layer 2 is the Ignore Raycast layer, so the captured piece stops
							// showing up in later probes.
							hit.transform.gameObject.layer = 2;
							Vector3 undoPos = selected.position;
							// move stores the old position as the animation start, so the position
							// can then be moved to the landing cell for probing.
							selected.SendMessage("move", closeness);
							selected.position = closeness;
							RaycastHit downRightHit;
							Physics.Raycast(selected.position+ new Vector3(1.25f,1,1.25f), Vector3.down, out downRightHit);
							RaycastHit downLeftHit;
							Physics.Raycast(selected.position+ new Vector3(-1.25f,1,1.25f), Vector3.down, out downLeftHit);
							RaycastHit upRightHit;
							Physics.Raycast(selected.position+ new Vector3(1.25f,1,-1.25f), Vector3.down, out upRightHit);
							RaycastHit upLeftHit;
							Physics.Raycast(selected.position+ new Vector3(-1.25f,1,-1.25f), Vector3.down, out upLeftHit);
							// Another capture needs an opposing neighbour and an empty landing
							// cell on the board (x < 3 keeps x + 2.5 at most 4.375); red and kings
							// probe toward +z, black and kings toward -z.
							if((selected.GetComponent<gamePieceLogic>().king || selected.tag == "red")&&(downRightHit.transform != null && ((downRightHit.transform.tag == "red" && !turn) || (downRightHit.transform.tag == "black" && turn)) && selected.position.x < 3 && selected.position.z < 3 && !Physics.Raycast( selected.position + new Vector3(2.5f,1,2.5f), Vector3.down, 0.99f))){
								// The selection stays and jumped blocks single steps; the piece's
								// own lerp carries it to the landing cell.
								jumped = true;
								selected.position = undoPos;
							}else if((selected.GetComponent<gamePieceLogic>().king || selected.transform.tag == "red" )&&(downLeftHit.transform != null && ((downLeftHit.transform.tag == "red" && !turn) || (downLeftHit.transform.tag == "black" && turn)) && selected.position.x > -3 && selected.position.z < 3 && !Physics.Raycast( selected.position + new Vector3(-2.5f,1,2.5f), Vector3.down, 0.99f))){
								jumped = true;
								selected.position = undoPos;
							}else if((selected.GetComponent<gamePieceLogic>().king || selected.transform.tag == "black" )&&(upRightHit.transform != null && ((upRightHit.transform.tag == "red" && !turn) || (upRightHit.transform.tag == "black" && turn)) && selected.position.x < 3 && selected.position.z > -3 && !Physics.Raycast( selected.position + new Vector3(2.5f,1,-2.5f), Vector3.down, 0.99f))){
								jumped = true;
								selected.position = undoPos;
							}else if((selected.GetComponent<gamePieceLogic>().king || selected.transform.tag == "black" )&&(upLeftHit.transform != null && ((upLeftHit.transform.tag == "red" && !turn) || (upLeftHit.transform.tag == "black" && turn)) && selected.position.x > -3 && selected.position.z > -3 && !Physics.Raycast( selected.position + new Vector3(-2.5f,1,-2.5f), Vector3.down, 0.99f))){
								jumped = true;
								selected.position = undoPos;
							}else{
								selected.position = undoPos;
								selected = null;
								turn=!turn;
								jumped = false;
							}
						}
					}else if(!jumped) selected = null;
				}else if(!jumped) selected = null;
			}
			// hit may be the downward cell probe, so clicking another own piece on a dark cell
			// switches the selection with one click.
			if(!jumped && Input.GetMouseButtonDown(0) && selected == null){
				if((hit.transform.tag == "red" && turn) || (hit.transform.tag == "black" && !turn)) selected = hit.transform;
			}
		}
		// The marker shows only while the piece rests, because it is non-kinematic during its move
		// animation.
		if(selected != null && selected.rigidbody.isKinematic){
			selectedLight.position = selected.position + Vector3.up;
		}else{
			selectedLight.position = Vector3.zero;
		}
	}

	void OnGUI () {
		GUI.Box(new Rect(0,0,104,32), string.Empty);
		if(turn) GUI.Label(new Rect(0,0,104,32), "Red's Turn", redStyle);
		else GUI.Label(new Rect(0,0,104,32), "Black's Turn", blackStyle);

		// When one colour has no pieces left the other wins, and Space reloads scene 0.
		if(GameObject.FindGameObjectsWithTag("red").Length == 0){
			GUI.Box(new Rect(Screen.width*(1/2f)-64,Screen.height*(0.45f)-32,128,64), string.Empty);
			GUI.Label(new Rect(Screen.width*(1/2f)-64,Screen.height*(0.45f)-56,128,64), "Black Wins!", blackStyle);
			GUI.Label(new Rect(Screen.width*(1/2f)-64,Screen.height*(0.45f)-24,128,64), "Press Space to restart", blackStyle);
			if(Input.GetKeyDown(KeyCode.Space)) Application.LoadLevel(0);
		}
		if(GameObject.FindGameObjectsWithTag("black").Length == 0){
			GUI.Box(new Rect(Screen.width*(1/2f)-64,Screen.height*(0.45f)-32,128,64), string.Empty);
			GUI.Label(new Rect(Screen.width*(1/2f)-64,Screen.height*(0.45f)-56,128,64), "Red Wins!", redStyle);
			GUI.Label(new Rect(Screen.width*(1/2f)-64,Screen.height*(0.45f)-24,128,64), "Press Space to restart", redStyle);
			if(Input.GetKeyDown(KeyCode.Space)) Application.LoadLevel(0);
		}
	}
}
