/*
 * Shows integers joined by single spaces, so 3 and 14 read "3 14", on the UI Text, the TextMesh or
 * both, whichever the object has.
 */
using UnityEngine;

namespace Telretor.Entities {

	public class Text : Node {

		public void SetData(params int[] data) {
			string text = string.Join(" ", data);
			if (GetComponent<UnityEngine.UI.Text>() != null) {
				GetComponent<UnityEngine.UI.Text>().text = text;
			}
			if (GetComponent<TextMesh>() != null) {
				GetComponent<TextMesh>().text = text;
			}
		}
	}
}
