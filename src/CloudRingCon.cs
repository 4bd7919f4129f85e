using UnityEngine;

public class CloudRingCon : MonoBehaviour {

	public Transform[] rings;
	[SerializeField] Transform[] signs;
	/// <summary>
	/// Static copies let the static startRace and endRace reach the scene arrays; they are null
	/// until Start has run.
	/// </summary>
	static Transform[] _rings,_signs;
	public static int count;
	static float timer;
	[SerializeField] GUIStyle timeStyle;
	[SerializeField] GUIStyle timeStyle2;
	
	void Start(){
		_rings = rings;
		_signs = signs;
	}

	/// <summary>
	/// The first five rings appear grey, the rest stay hidden, and ring 0 turns red as the first
	/// target.
	/// </summary>
	public static void startRace(){
		count = 0;
		timer = 0;
		for(int i = 0; i < _rings.Length; i++){
			if(i < 5){
				_rings[i].gameObject.SetActive(true);
				_rings[i].GetComponent<CloudRing>().SetColor(new Color(0.5f,0.5f,0.5f,0.5f));
			}
			else{
				_rings[i].gameObject.SetActive(false);
			}
		}
		
		_rings[0].GetComponent<CloudRing>().SetColor(new Color(0.5f,0.0f,0.0f,0.5f));
		for(int i = 0; i < _signs.Length; i ++){
			_signs[i].gameObject.SetActive(true);
		}
		
	}
	
	public static void endRace(){
		count = 0;
		timer = 0;
		for(int i = 0; i < _rings.Length; i++){
			if(_rings[i].gameObject.activeInHierarchy){
				_rings[i].GetComponent<CloudRing>().SetColor(new Color(0,0,0,0));
				_rings[i].GetComponent<CloudRing>().deactivate = true;
			}
		}
		
		for(int i = 0; i < _signs.Length; i ++){
			_signs[i].gameObject.SetActive(false);
		}
		
	}

	public void Next(){

		// The first ring starts the clock at 10 s. Update then takes real time off, and each later
		// ring adds one second. For example, 3 s after ring 1 the clock is 7, and passing ring 2
		// raises it to 8.
		if(count == 0) {timer = 10f;}
		else {timer++;}

		count++;

		// Passing a ring reveals the one four ahead, so up to five stay visible.
		if(count+4 < rings.Length){
			rings[count+4].gameObject.SetActive(true);
			rings[count+4].GetComponent<CloudRing>().SetColor(new Color(0.5f,0.5f,0.5f,0.5f));
		}


		if(count < rings.Length){
			rings[count].GetComponent<CloudRing>().SetColor(new Color(0.5f,0.0f,0.0f,0.5f));
		}
		else{
			// Past the last ring the race is over: the clock stops and the rings and signs go.
			endRace();
		}



	}

	void Update(){
		if(count > 0){
			if(timer>0) {timer-=Time.deltaTime;}
			else{
				// Same cleanup as endRace, run once the clock falls to zero or below.
				count = 0;
				for(int i = 0; i < _rings.Length; i++){
					if(_rings[i].gameObject.activeInHierarchy){
						_rings[i].GetComponent<CloudRing>().SetColor(new Color(0,0,0,0));
						_rings[i].GetComponent<CloudRing>().deactivate = true;
					}
				}
				for(int i = 0; i < _signs.Length; i ++){
					_signs[i].gameObject.SetActive(false);
				}
			}
		}
	}

	void OnGUI(){
		if(timer>0){

			string _label = "Time Left: " + Mathf.Floor(timer*100)/100 + "s";
			float x = Screen.width/2; float y = Screen.height/2;
			// The shadow label goes first, 4 px offset, so the main label draws over it.
			GUI.Label(new Rect(x-320f+4, y-320f+4, x+320f+4, y-160f+4), _label, timeStyle2);
			GUI.Label(new Rect(x-320f, y-320f, x+320f, y-160f), _label, timeStyle);
		}

	}
}
