/*
 * Lets the player draw one freehand stroke with the left mouse button and, once it is released,
 * turns that stroke into a falling physics body. Update starts the draw coroutine on a press that
 * is not over UI while CanDraw is set. The coroutine adds points while the button is held, and
 * each point spends one unit of the shared IsLevelCompleted.LineLimit budget. On release it builds
 * a PolygonCollider2D and a Rigidbody2D. On the first finished stroke it sets
 * MissionManagement.DropCubes and starts Timer, whose countdown can raise
 * IsLevelCompleted.GameOver.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DrawLine2D : MonoBehaviour {
	public GameObject Pencil;
	public GameObject[] TutorialStuff;
	public Shader shader;

	public bool usePhysics = true;

	public float colliderThickness = 0.1f;

	public float vertexPrecision = 0.01f;

	public Color color;
	/// <summary>
	/// Static, so other scripts can pause drawing; Awake sets it back to true whenever the scene
	/// loads.
	/// </summary>
	public static bool CanDraw = true;

	/// <summary>
	/// Stays true while a stroke coroutine runs, so Update does not start a second one.
	/// </summary>
	bool FirstPress;

	public Text TimeText;

	int timeLeft = 10;

	Vector3 newVertex = Vector3.zero;

	Vector3 lastVertex = Vector3.zero;

	void Awake ()
	{
		timeLeft = 10;
		CanDraw = true;
	}
	
	/// <summary>
	/// Calls itself again one second later through Invoke while the level is unfinished and time
	/// remains. Starting from 10, the panel appears when the count reaches 3 and shows 3, 2 and 1.
	/// At 0 it sets GameOver and hides the panel.
	/// </summary>
	void Timer()
	{
		if (!IsLevelCompleted.LevelCompleted && timeLeft > 0) {
			timeLeft--;
			if (timeLeft < 4 && timeLeft >= 0) {
				TimeText.gameObject.transform.parent.gameObject.SetActive (true);
				TimeText.text = "" + timeLeft;
			}
			if (timeLeft == 0) {
				IsLevelCompleted.GameOver = true;
				TimeText.transform.parent.gameObject.SetActive (false);
			}
			Invoke ("Timer", 1);
		} else {
			TimeText.transform.parent.gameObject.SetActive (false);
		}
	}

	void Update ()
	{
		// IsPointerOverGameObject keeps clicks on UI buttons from starting a stroke.
		if (Input.GetMouseButton (0) && !FirstPress && !EventSystem.current.IsPointerOverGameObject () && CanDraw) {
			if (PlayerPrefs.GetInt ("LevelNo", 1) == 1) {
				TutorialStuff [0].SetActive (false);
				TutorialStuff [1].SetActive (false);
			}
			FirstPress = true;
			StartCoroutine (draw ());

		}
	}

	IEnumerator draw ()
	{
		Pencil.gameObject.SetActive (true);
		// Each stroke gets its own new GameObject, parented under this one.
		LineRenderer r = new GameObject ().AddComponent<LineRenderer> ();
		r.transform.SetParent (transform);
		r.startWidth = 0.1f;
		r.endWidth = 0.1f;
		r.material = new Material (shader);
		r.material.color = color;

		List<Vector3> posiciones = new List<Vector3> ();
		while (Input.GetMouseButton (0)) {

			if (CanDraw) {
				Pencil.transform.position = Camera.main.ScreenToWorldPoint (Input.mousePosition) + Vector3.forward;

				// With the mouse z at 0, ScreenToWorldPoint returns a point at the camera's depth,
				// so the line sits two units in front of the camera and the pencil one unit in
				// front.
				newVertex = Camera.main.ScreenToWorldPoint (Input.mousePosition) + (Vector3.forward * 2);
				// A hit means the segment from the last accepted point would cross a collider, so
				// the point is rejected. For the first point lastVertex is zero, which bypasses
				// that check.
				RaycastHit2D hit = Physics2D.Linecast (lastVertex, newVertex);

				if (Vector3.Distance (lastVertex, newVertex) >= vertexPrecision) {
					if ((hit.collider == null) || (lastVertex == Vector3.zero)) {
						// Once the budget reaches 0 the loop keeps running but adds no more
						// points.
						if (IsLevelCompleted.LineLimit > 0) {
							posiciones.Add (newVertex);
							r.positionCount = posiciones.Count;
							r.SetPositions (posiciones.ToArray ());
							lastVertex = newVertex;
							IsLevelCompleted.LineLimit--;
						}
					}
				}
			}
			yield return new WaitForEndOfFrame ();
		}
		// The new object sits at the world origin, so the stored points still line up in local
		// space and then move with the Rigidbody2D.
		r.useWorldSpace = false;
		if (usePhysics) {
			// The outline runs forward along the stroke, then back along it raised by
			// colliderThickness, skipping index 0 on the way back. For points A, B and C it gives
			// A, B, C, C', B', and the polygon closes from B' to A.
			List<Vector2> colliderPoints = new List<Vector2> ();
			for (int i = 0; i < posiciones.Count; i++) {
				colliderPoints.Add (new Vector2 (posiciones [i].x, posiciones [i].y));
			}
			for (int i = posiciones.Count - 1; i > 0; i--) {
				colliderPoints.Add (new Vector2 (posiciones [i].x, posiciones [i].y + colliderThickness));
			}

			PolygonCollider2D col = r.gameObject.AddComponent<PolygonCollider2D> ();
			col.points = colliderPoints.ToArray ();

			col.gameObject.AddComponent<Rigidbody2D>();
			Pencil.gameObject.SetActive (false);

			FirstPress = false;
			lastVertex = Vector3.zero;
			newVertex = Vector3.zero;
			// Only the first finished stroke drops the cubes and starts the countdown.
			if(!MissionManagement.DropCubes)
			{
				Invoke("Timer",1f);
				MissionManagement.DropCubes = true;
			}
		}
	}

}
