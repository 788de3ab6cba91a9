// Stand-in for Unity (UnityEngine): objects, components, transforms, the frame loop and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public class Object {

		internal int era = Host.era;
		string label;

		public virtual string name {
			get { return label; }
			set { label = value; }
		}
		// False for null and for objects forgotten by Host.Reset.
		public static implicit operator bool(Object o) {
			return (object)o != null && o.era == Host.era;
		}
		// The object reads as false from then on; a texture lets its pixels go.
		public static void Destroy(Object obj) {
			// Takes effect at once and calls no OnDisable or OnDestroy, and the components and
			// children of a destroyed GameObject still read as true; Unity destroys them with it,
			// at the end of the frame.
			obj.era = -1;
			if (obj is Texture texture) texture.pixels = null;
		}
		public static T Instantiate<T>(T original) where T : Object {
			return Host.Clone(original, null);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return Host.Clone(original, parent);
		}
	}

	public class GameObject : Object {

		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool self = true;

		public GameObject(string name) {
			this.name = name;
			transform = Host.Attach(this, new Transform());
		}
		public Transform transform { get; private set; }
		public bool activeSelf {
			get { return self; }
		}
		public bool activeInHierarchy {
			get { return self && (transform.up == null || transform.up.gameObject.activeInHierarchy); }
		}
		public T AddComponent<T>() where T : Component {
			if (typeof(T) == typeof(RectTransform)) return (T)(Component)Rect();
			T component = Host.Attach(this, (T)Activator.CreateInstance(typeof(T), true));
			if (component is MonoBehaviour behaviour && !Host.building) Host.Wake(behaviour);
			return component;
		}
		public T GetComponent<T>() {
			foreach (Component component in components) {
				if (component is T found) return found;
			}
			return default(T);
		}
		public void SetActive(bool value) {
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			Host.Changed(this, was);
		}
		// Calls the one-parameter method of that name on every MonoBehaviour here.
		public void SendMessage(string methodName, object value) {
			if (!activeInHierarchy) return;
			foreach (Component component in components.ToArray()) {
				// A missing receiver passes silently here, while Unity's default SendMessage
				// option requires one and logs an error.
				MethodInfo method = component is MonoBehaviour ? Host.Find(component.GetType(), methodName, 1) : null;
				if (method != null && (value == null || method.GetParameters()[0].ParameterType.IsInstanceOfType(value))) {
					method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, new object[] { value }, null);
				}
			}
		}
		// Replaces the Transform by a RectTransform, keeping its place in the hierarchy.
		internal RectTransform Rect() {
			if (transform is RectTransform rect) return rect;
			Transform old = transform;
			rect = new RectTransform();
			rect.gameObject = this;
			rect.localPosition = old.localPosition;
			rect.localScale = old.localScale;
			rect.localEulerAngles = old.localEulerAngles;
			rect.up = old.up;
			rect.children = old.children;
			foreach (Transform child in rect.children) child.up = rect;
			if (old.up != null) old.up.children[old.up.children.IndexOf(old)] = rect;
			components[0] = rect;
			transform = rect;
			return rect;
		}
	}

	public class Component : Object {

		public GameObject gameObject { get; internal set; }
		public Transform transform {
			get { return gameObject.transform; }
		}
		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
		public void SendMessage(string methodName, object value) {
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {

		bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (!(this is MonoBehaviour behaviour)) return;
				if (value && !Host.building) Host.Wake(behaviour);
				else if (!value) Host.Sleep(behaviour);
			}
		}
	}

	public class MonoBehaviour : Behaviour {

		[NonSerialized] internal bool awoken, live, started;
	}

	public class Transform : Component {

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;
		[NonSerialized] internal Transform up;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		// The parents' positions added; their rotation and scale are left out.
		public Vector3 position {
			get { return up == null ? localPosition : up.position + localPosition; }
			set { localPosition = up == null ? value : value - up.position; }
		}
		public void SetParent(Transform parent, bool worldPositionStays = true) {
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (up != null) up.children.Remove(this);
			up = parent;
			if (parent != null) parent.children.Add(this);
			// Only position is kept here; Unity also keeps world rotation and scale when
			// worldPositionStays is true.
			if (worldPositionStays) position = world;
			Host.Changed(gameObject, was);
		}
	}

	public class RectTransform : Transform {

		public Vector2 sizeDelta;

		public Vector2 anchoredPosition {
			// anchoredPosition is the local position here, as if anchors and pivot coincided;
			// Unity measures it from the anchors.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}
		public Rect rect {
			// The rect is always centred, as for a pivot of (0.5, 0.5); Unity places it by the
			// pivot.
			get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
		}
	}

	public static partial class Host {

		internal static int era;
		internal static bool building;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
		static double now, fixedNow;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static void Build(Action build) {
			bool outer = building;
			building = true;
			try {
				build();
			} finally {
				building = outer;
			}
			if (outer) return;
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) Wake(behaviour);
		}
		public static void Frame(float dt) {
			float scaled = dt * Time.timeScale;
			now += scaled;
			Time.deltaTime = scaled;
			Starts();
			while (Time.fixedDeltaTime > 0 && fixedNow + Time.fixedDeltaTime <= now + 1e-6) {
				float step = Time.fixedDeltaTime;
				fixedNow += step;
				Time.deltaTime = step;
				foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
					if (behaviour.live && behaviour.started) Call(behaviour, "FixedUpdate");
				}
				foreach (Rigidbody2D body in bodies.ToArray()) body.Step(step);
			}
			Time.deltaTime = scaled;
			Starts();
			// No LateUpdate is called here; Unity calls it after each frame's Update.
			foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
				if (behaviour.live && behaviour.started) Call(behaviour, "Update");
			}
		}
		public static void Run(double seconds, int fps = 60) {
			int frames = (int)System.Math.Round(seconds * fps);
			for (int i = 0; i < frames; i++) Frame(1f / fps);
		}
		public static void Reset() {
			era++;
			building = false;
			behaviours.Clear();
			bodies.Clear();
			Records.Clear();
			now = fixedNow = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Time.deltaTime = 0;
			Physics2D.gravity = new Vector2(0, -9.81f);
			Input.Reset();
			PlayerPrefs.Forget();
			RenderTexture.active = null;
		}

		static void Starts() {
			for (bool more = true; more;) {
				more = false;
				foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
					if (!behaviour.live || behaviour.started) continue;
					behaviour.started = more = true;
					Call(behaviour, "Start");
				}
			}
		}
		internal static T Attach<T>(GameObject gameObject, T component) where T : Component {
			component.gameObject = gameObject;
			gameObject.components.Add(component);
			if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
			if (component is Rigidbody2D body) bodies.Add(body);
			return component;
		}
		internal static MethodInfo Find(Type type, string name, int parameters) {
			if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo method in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (method.Name == name && method.GetParameters().Length == parameters) found = method;
				}
			}
			return methods[(type, name, parameters)] = found;
		}
		static void Call(MonoBehaviour behaviour, string name) {
			MethodInfo method = Find(behaviour.GetType(), name, 0);
			if (method != null) method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		// Activation: Awake once, then OnEnable while enabled and active; OnDisable when that ends.
		internal static void Changed(GameObject gameObject, bool was) {
			bool active = gameObject.activeInHierarchy;
			if (was && !active) {
				foreach (MonoBehaviour behaviour in Gather(gameObject, true, new List<MonoBehaviour>())) Sleep(behaviour);
			} else if (!was && active && !building) {
				Wake(gameObject);
			}
		}
		static void Wake(GameObject gameObject) {
			foreach (MonoBehaviour behaviour in Gather(gameObject, false, new List<MonoBehaviour>())) Wake(behaviour);
		}
		internal static void Wake(MonoBehaviour behaviour) {
			if (!behaviour || !behaviour.gameObject.activeInHierarchy) return;
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			if (behaviour.enabled && !behaviour.live && behaviour.gameObject.activeInHierarchy) {
				behaviour.live = true;
				Call(behaviour, "OnEnable");
			}
		}
		internal static void Sleep(MonoBehaviour behaviour) {
			if (!behaviour.live) return;
			behaviour.live = false;
			Call(behaviour, "OnDisable");
		}
		static List<MonoBehaviour> Gather(GameObject gameObject, bool all, List<MonoBehaviour> list) {
			foreach (Component component in gameObject.components) {
				if (component is MonoBehaviour behaviour) list.Add(behaviour);
			}
			foreach (Transform child in gameObject.transform.children) {
				if (all || child.gameObject.self) Gather(child.gameObject, all, list);
			}
			return list;
		}

		// Instantiate: the hierarchy with its components, fields copied as Unity serializes them.
		internal static T Clone<T>(T original, Transform parent) where T : Object {
			GameObject root = original as GameObject ?? (original as Component)?.gameObject;
			if (root == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(root, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component component) Fields(component, pair.Value, component.GetType(), map, 0);
			}
			copy.name = root.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			else copy.transform.localPosition = root.transform.position;
			if (!building && copy.activeInHierarchy) Wake(copy);
			return (T)map[original];
		}
		static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.self = original.self;
			map[original] = copy;
			foreach (Component component in original.components) {
				if (component is RectTransform) map[component] = copy.Rect();
				else if (component is Transform) map[component] = copy.transform;
				else map[component] = Attach(copy, (Component)Activator.CreateInstance(component.GetType(), true));
			}
			foreach (Transform child in original.transform.children) {
				Transform clone = Copy(child.gameObject, map).transform;
				clone.up = copy.transform;
				copy.transform.children.Add(clone);
			}
			return copy;
		}
		static void Fields(object from, object to, Type type, Dictionary<Object, Object> map, int depth) {
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !Kept(field.FieldType)) continue;
					// Private fields are copied only on UnityEngine types, so a [SerializeField]
					// private field of a script keeps its default in the copy, where Unity would
					// copy it.
					if (engine || field.IsPublic) {
						field.SetValue(to, Value(field.GetValue(from), map, depth));
					}
				}
			}
		}
		static bool Kept(Type type) {
			if (type.IsArray) return type.GetArrayRank() == 1 && Kept(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Kept(type.GetGenericArguments()[0]);
			return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (!type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly);
		}
		static object Value(object value, Dictionary<Object, Object> map, int depth) {
			// A null field stays null here; Unity gives a field of a [Serializable] class a new
			// instance when it serializes, so its copy is never null.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object counterpart) ? counterpart : o;
			Type type = value.GetType();
			if (value is string || type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == typeof(object).Assembly)) return value;
			if (value is Array array) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Value(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList list) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in list) copy.Add(Value(element, map, depth));
				return copy;
			}
			if (depth >= 10) return null;
			object made = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			Fields(value, made, type, map, depth + 1);
			return made;
		}
	}
}
