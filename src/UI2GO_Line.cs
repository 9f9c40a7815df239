using UnityEngine;
using UnityEngine.Events;




/// <summary>
/// Stretches this RectTransform into a bar between the UI element and the on-screen point of the
/// scene object, recomputed every frame.
/// </summary>
public class UI2GO_Line : MonoBehaviour{
	public GameObject go;
	public RectTransform ui;
	public float thickness;

	RectTransform rtrans;


	
	// Use this for initialization
	void Start () {
		this.rtrans = this.GetComponent<RectTransform>();
		this.UpdateLine();
	}

	void UpdateLine () {
		// Screen pixels are mixed with anchoredPosition, so the ends line up only where anchored
		// units map directly to screen pixels.
		Vector2 goPos = Camera.main.WorldToScreenPoint(this.go.transform.position).castxy();
		Vector2 uiPos = this.ui.anchoredPosition;


		//Set the center.
		rtrans.anchoredPosition = (goPos + uiPos)/2.0f;

		//Set the rotation.
		this.rtrans.eulerAngles = Vector3.zero.setz(-(goPos - uiPos).angle(Vector2.up));

		//Set the distance.
		this.rtrans.sizeDelta = new Vector2(thickness, (goPos - uiPos).magnitude);
	}
	
	// Update is called once per frame
	void Update () {
		this.UpdateLine();
	}
}
