/*
 * Reuses Node instances: busy[i] marks elements[i] as handed out, Create takes the first free slot
 * or instantiates a new child of this object, Destroy(index) only marks the slot free, and Clear
 * calls Destroy on each busy node.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telretor {

	public class Pool : MonoBehaviour {

		public Node prefab;

		List<Node> elements = new List<Node>();
		List<bool> busy = new List<bool>();

		public Node Create() {
			int index = busy.IndexOf(false);
			if (index < 0) {
				index = elements.Count;
				elements.Add(Instantiate(prefab, transform));
				busy.Add(true);
			} else {
				busy[index] = true;
			}
			// pool and index are set before node.Create runs, for new and reused nodes alike.
			Node node = elements[index];
			node.pool = this;
			node.index = index;
			node.states.pool = true;
			node.Create();
			return node;
		}
		public void Destroy(int index) {
			busy[index] = false;
		}
		public void Clear() {
			for (int i = 0; i < elements.Count; i++) {
				if (busy[i]) elements[i].Destroy();
			}
		}
		public List<Node> GetElements() {
			return new List<Node>(elements);
		}
		public Node Element(int index) {
			return elements[index];
		}
		public int Count() {
			int count = 0;
			foreach (bool element in busy) {
				if (element) count++;
			}
			return count;
		}
	}
}
