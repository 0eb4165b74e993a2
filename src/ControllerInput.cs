/*
 * Turns the first touching finger, or the left mouse button when enabled, into tap, drag and
 * release events, and sends them to the map or the game controller. A press raycasts from the main
 * camera to pick a selection. Drags report their offset from the press point. The mode string
 * picks the receiver, and Enable/Disable gate delivery.
 */
using UnityEngine;

public class ControllerInput: MonoBehaviour{
	[Header("Editor config:")]
	public bool MouseEnabled;
	[Header("Game config:")]
	public GameObject ControllerGameObj;
	ControllerGame GameScript;
	[Header("Map config:")]
	public GameObject ControllerMapObj;
	ControllerMap MapScript;
	bool InputEnabled;
	/// <summary>
	/// -1 means no finger is tracked; only the tracked finger produces events, so other fingers are
	/// ignored until it ends or is cancelled.
	/// </summary>
	int FirstFingerId = -1;
	Vector2 StartMousePosition = Vector2.zero;
	Vector2 StartTouchPosition = Vector2.zero;
	bool MouseDragged = false;
	string MapOrGame = "Map";
	int Selection;
	void Start(){
		GameScript = ControllerGameObj.GetComponent<ControllerGame> ();
		MapScript = ControllerMapObj.GetComponent<ControllerMap> ();
	}
	void Update(){
		if (InputEnabled) {
			if (MouseEnabled)
				MouseInput ();
		}
		// Touches are polled even while disabled so a cancelled finger still clears FirstFingerId;
		// the other phases check InputEnabled themselves.
		MyTouchInput ();
	}
	public void SetGameState(string Mode){
		MapOrGame = Mode;
	}
	public void Enable(string MapOrGameState){
		
		MouseDragged = false;
		MapOrGame = MapOrGameState;
		InputEnabled = true;
		// Resetting the tracked finger and drag flag stops a gesture begun before Disable from
		// continuing.
		FirstFingerId = -1;
	}
	public void Disable(){
		InputEnabled = false;
	}
	void MyTouchInput(){
		foreach (Touch t in Input.touches) {
			switch (t.phase) {
			case TouchPhase.Began:
				if (FirstFingerId == -1 && InputEnabled) {
					FirstFingerId = t.fingerId;
					StartTouchPosition = t.position;
					OnTap (t.position);
				}
				break;
			case TouchPhase.Moved:
				if (t.fingerId == FirstFingerId && InputEnabled) {
					OnMoved (t.position - StartTouchPosition);
				}
				break;
			case TouchPhase.Ended:
				if (t.fingerId == FirstFingerId && InputEnabled) {
					OnRelease (t.position);
					FirstFingerId = -1;
				}
				break;
			case TouchPhase.Canceled:
				if (t.fingerId == FirstFingerId) {
					FirstFingerId = -1;
				}
				break;

			}
		}
	}
	void MouseInput(){
		if (Input.GetMouseButtonDown (0)) {
			OnTap(Input.mousePosition);
			StartMousePosition = Input.mousePosition;
			MouseDragged = true;
		}
		if (Input.GetMouseButtonUp (0)) {
			OnRelease(Input.mousePosition);
			MouseDragged = false;
		}
		if (MouseDragged) {
			Vector2 Delta = new Vector2 ();
			// While held, the full offset from the press point is resent every frame the cursor is
			// away from it.
			if (StartMousePosition.x != Input.mousePosition.x || StartMousePosition.y != Input.mousePosition.y) {
				Delta.x = Input.mousePosition.x - StartMousePosition.x;
				Delta.y = Input.mousePosition.y - StartMousePosition.y;
				OnMoved (Delta);
			}
		}	
	}
	void OnTap(Vector2 Pos){
		Ray ray = Camera.main.ScreenPointToRay(Pos);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			// The hit object's name is parsed as the selection number; a miss gives -1.
			Selection = int.Parse(hit.collider.gameObject.name);
		} else {
			Selection = -1;
		}
		// Any mode other than "Map" or "Game" sends the event nowhere.
		if (MapOrGame == "Map") {
			MapScript.TouchStart (Selection, Pos);
		}
		if(MapOrGame == "Game")
			GameScript.TouchStart (Selection, Pos);
	}
	/// <summary>
	/// Delta is measured from the press point in screen pixels and passes only if one axis exceeds
	/// 5, so (3, 6) is sent but (5, -4) is dropped.
	/// </summary>
	void OnMoved(Vector2 Delta){
		// discard small movements
		if (Mathf.Abs (Delta.x) > 5 || Mathf.Abs (Delta.y) > 5) {
			if (MapOrGame == "Map") {
				MapScript.TouchMoved (Delta);
			}
			if (MapOrGame == "Game") {
				GameScript.TouchMoved (Delta);
			}
		}
	}
	void OnRelease(Vector2 Pos){
		if (InputEnabled) {
			if (MapOrGame == "Map") {
				MapScript.TouchEnded (Pos);
			}
			if (MapOrGame == "Game")
				GameScript.TouchEnded (Pos);
		}
	}
}
