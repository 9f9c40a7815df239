/*
 * Copies an InputField's text into a Text element on every change. It also copies once at Start,
 * so the two match before the first edit.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldDisplay : MonoBehaviour {
	public InputField field;
	public Text displayField;

	void Start() {
		field.onValueChanged.AddListener(a => UpdateContent());
		UpdateContent();
	}

	void UpdateContent() {
		displayField.text = field.text;
	}
}
