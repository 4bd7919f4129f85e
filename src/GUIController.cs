/*
 * Runs the fruit-sorting game's settings panel, score display and pause screen, and the player's
 * keyboard control of fruit on the belt. OnGUI reads sliders and toggles into beltSpeed, fruitFreq
 * and the colour flags. Update raises those values over time when the "Slowly Increase" toggles
 * are on, and updateSpeed pushes them every frame into the AnimateBelt, ApplyBeltForce and
 * spawnFruit components on the same object. masterSpeed is 1 while playing and 0 while paused, so
 * a single multiply stops everything. Update raycasts to pick the selected fruit, and LateUpdate
 * turns arrow keys into a destination for it.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {
	private float beltSpeed = 0.5f;
	/// <summary>
	/// Seconds between fruit spawns at full speed; a smaller value means more fruit.
	/// </summary>
	private float fruitFreq = 1f;
	private bool speedUpBelt;
	private bool speedUpFruitFreq;
	public bool pause;
	private float masterSpeed;
	
	public bool useRed;
	public bool useBlue;
	public bool useGreen;
	
	public int score;
	public int combo;
	private float comboShake;
	public float comboTimer;
	/// <summary>
	/// Needs at least seven textures: combos 1 to 6 use entries 0 to 5, and any larger combo uses
	/// entry 6.
	/// </summary>
	public Texture[] comboGUI;
	
	public Transform selected;
	public Material defaultMaterial;
	public Material selectedMaterial;
	
	public GUIStyle pauseStyle;
	
	void Awake() {
		masterSpeed = 1;
	}
	
	void OnGUI() {
		GUI.Box(new Rect(0, 0, 160, 160), "Settings");
		
		GUI.Label(new Rect(10, 14, 128, 18), "Conveyor Belt Speed:");
		float beltTmp = GUI.HorizontalSlider(new Rect(10, 34, 128, 18), beltSpeed, 0.5f, 3);
		// Changes made while paused are dropped, and the slider shows the stored value again on
		// the next redraw.
		if(beltTmp != beltSpeed && !pause) {
			beltSpeed = beltTmp;
			GetComponent<AnimateBelt>().speed = beltSpeed * masterSpeed;
			GetComponent<ApplyBeltForce>().force = beltSpeed * masterSpeed;
		}
		
		GUI.Label(new Rect(10, 42, 128, 18), "Amount Of Fruit:");
		// The limits are given as 2 then 0.25, so dragging right shortens the spawn interval and
		// gives more fruit.
		float fruitTmp = GUI.HorizontalSlider(new Rect(10, 64, 128, 18), fruitFreq, 2, 0.25f);
		if(fruitTmp != fruitFreq && !pause) {
			fruitFreq = fruitTmp;
			GetComponent<spawnFruit>().timerMax = fruitFreq*masterSpeed;
		}
		
		GUI.Label(new Rect(10, 74, 128, 22), "Slowly Increase:");
		// While paused the toggle is drawn, but its result is ignored, so it cannot change.
		if(pause) {
			GUI.Toggle(new Rect(10, 90, 136, 16), speedUpBelt, "Conveyor Belt Speed");
		} else {
			speedUpBelt = GUI.Toggle(new Rect(10, 90, 136, 16), speedUpBelt, "Conveyor Belt Speed");
		}
		if(pause) {
			GUI.Toggle(new Rect(10, 106, 128, 16), speedUpFruitFreq, "Amount Of Fruit");
		} else {
			speedUpFruitFreq = GUI.Toggle(new Rect(10, 106, 128, 16), speedUpFruitFreq, "Amount Of Fruit");
		}
		
		GUI.Label(new Rect(10, 124, 128, 18), "Random Fruit Colors:");
		// Keeps at least one colour on, so spawnFruit always has a colour to choose.
		if(!useRed && !useBlue && !useGreen) {
			useRed = true;
		}
		if(pause) {
			GUI.Toggle(new Rect(10, 138, 40, 16), useRed, "Red");
			GUI.Toggle(new Rect(52, 138, 54, 16), useBlue, "Blue");
			GUI.Toggle(new Rect(96, 138, 64, 16), useGreen, "Green");
		} else {
			useRed = GUI.Toggle(new Rect(10, 138, 40, 16), useRed, "Red");
			useBlue = GUI.Toggle(new Rect(52, 138, 54, 16), useBlue, "Blue");
			useGreen = GUI.Toggle(new Rect(96, 138, 64, 16), useGreen, "Green");
		}
		
		GUI.Box (new Rect(0, 162, 160, 64), "Score");
		GUI.Label (new Rect(10, 178, 160, 18), "Points: "+score);
		GUI.Label (new Rect(10, 194, 160, 18), "Combos: "+combo);
		
		GUI.Box (new Rect(0, 228, 160, 32), string.Empty);
		if(GUI.Button(new Rect(32, 232, 96, 24), "Exit Game")) {
			if(!pause) {
				Application.Quit();
			}
		}
		
		// comboTimer only counts down here, once a frame on its repaint. comboShake grows by pi/2
		// per second and wraps past pi, so the texture swells and shrinks once every 2 s.
		if(combo > 0 && comboTimer > 0) {
			if(Event.current.type == EventType.Repaint) {
				comboTimer -= Time.deltaTime;
				comboShake += Time.deltaTime*Mathf.PI/2;
			}
			
			// The image stays centred: at the sine's peak x is 0.35 and width 0.3 of the screen,
			// so its middle stays at 0.5. The wider image for combo 7 and above has the same
			// centre (0.025 + 0.95/2).
			if(combo < 7) {
				GUI.DrawTexture(new Rect(Screen.width*(0.4f-Mathf.Abs(Mathf.Sin(comboShake))*0.05f), Screen.height*(0.1f-Mathf.Abs(Mathf.Sin(comboShake))*0.05f), Screen.width*(0.2f+Mathf.Abs(Mathf.Sin(comboShake))*0.1f), Screen.height*(0.2f+Mathf.Abs(Mathf.Sin(comboShake))*0.1f)), comboGUI[combo-1]);
			} else {
				GUI.DrawTexture(new Rect(Screen.width*(0.125f-Mathf.Abs(Mathf.Sin(comboShake))*0.1f), Screen.height*(0.1f-Mathf.Abs(Mathf.Sin(comboShake))*0.05f), Screen.width*(0.75f+Mathf.Abs(Mathf.Sin(comboShake))*0.2f), Screen.height*(0.2f+Mathf.Abs(Mathf.Sin(comboShake))*0.1f)), comboGUI[6]);
			}
			
			if(comboShake > Mathf.PI) {
				comboShake = 0;
			}
		} else if (comboTimer <= 0){
			comboShake = 0;
		}
		
		if(pause) {
			GUI.Box (new Rect(0, 0, Screen.width, Screen.height), string.Empty);
			GUI.Label (new Rect(Screen.width*0.2f, Screen.height*0.45f, Screen.width*0.6f, Screen.width*0.1f), "Game Paused - Press Escape To Resume", pauseStyle);
		}
	}
	
	void Update() {
		RaycastHit hit;
		// The ray starts at x = -0.5 + beltSpeed/10, from -0.45 at speed 0.5 to -0.2 at speed 3.
		// It runs 1.5 units along -z, and any different object it hits becomes the selection.
		if(Physics.Raycast(new Vector3(-0.5f+beltSpeed/10, 0.8f, 1), -Vector3.forward, out hit, 1.5f) && hit.transform != selected) {
			selectNew(hit.transform);
		}
		
		// Grows by 0.02 per second, so going from 0.5 to 3 takes about 125 s. The check runs
		// before the step, so the value can end slightly past 3.
		if(speedUpBelt && beltSpeed < 3 && !pause) {
			beltSpeed += Time.deltaTime*0.02f;
		}
		
		// Shrinks by 0.01 per second, so going from 2 down to 0.25 takes about 175 s.
		if(speedUpFruitFreq && fruitFreq > 0.25f && !pause) {
			fruitFreq -= Time.deltaTime*0.01f;
		}
		updateSpeed();
	}
	
	void LateUpdate() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			pause = !pause;
			if(pause) {
				masterSpeed = 0;
			} else {
				masterSpeed = 1;
				// On resume, every Fruit-tagged object gets the current belt speed, so each must
				// carry fruitMove.
				foreach(GameObject o in GameObject.FindGameObjectsWithTag("Fruit")) {
					o.GetComponent<fruitMove>().speed = beltSpeed;
				}
			}
			updateSpeed();
		}
		
		if(!pause) {
			// Keys map to dest 1, 2 and 3, which fruitMove turns into three target points. A fruit
			// already flying (isHit) ignores further keys, and setOldPos records where its arc
			// starts.
			if(Input.GetKeyDown(KeyCode.LeftArrow) && selected != null && !selected.GetComponent<fruitMove>().isHit) {
				selected.GetComponent<fruitMove>().isHit = true;
				selected.GetComponent<fruitMove>().dest = 1;
				selected.SendMessage("setOldPos");
			} else if(Input.GetKeyDown(KeyCode.DownArrow) && selected != null && !selected.GetComponent<fruitMove>().isHit) {
				selected.GetComponent<fruitMove>().isHit = true;
				selected.GetComponent<fruitMove>().dest = 2;
				selected.SendMessage("setOldPos");
			} else if(Input.GetKeyDown(KeyCode.RightArrow) && selected != null && !selected.GetComponent<fruitMove>().isHit) {
				selected.GetComponent<fruitMove>().isHit = true;
				selected.GetComponent<fruitMove>().dest = 3;
				selected.SendMessage("setOldPos");
			}
		}
	}
	
	void updateSpeed() {
		GetComponent<AnimateBelt>().speed = beltSpeed * masterSpeed;
		GetComponent<ApplyBeltForce>().force = beltSpeed * masterSpeed;
		if(masterSpeed > 0) {
			// masterSpeed is only 0 or 1 here, so the interval is either fruitFreq or infinity. An
			// infinite interval also halts spawnFruit's countdown, which only runs while timerMax
			// is at most 2.
			GetComponent<spawnFruit>().timerMax = fruitFreq*(1/masterSpeed);
		} else {
			GetComponent<spawnFruit>().timerMax = Mathf.Infinity;
		}
	}
	
	/// <summary>
	/// Swaps the material to mark the selection but copies the colour across, because bucketHandler
	/// judges a fruit by that colour.
	/// </summary>
	void selectNew(Transform fruit) {
		if(selected != null) {
			Color color = selected.renderer.material.color;
			selected.renderer.material = defaultMaterial;
			selected.renderer.material.color = color;
		}
		selected = fruit;
		Color newColor = selected.renderer.material.color;
		selected.renderer.material = selectedMaterial;
		selected.renderer.material.color = newColor;
	}
}
