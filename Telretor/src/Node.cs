/*
 * Gives a game object a simple created/destroyed lifecycle tied to its active state, plus shortcut
 * setters and getters for position, scale, rotation, color, alpha, physics and trails that work
 * against whichever Unity components are attached. Awake runs the OnStart hook, then Start either
 * creates the node or quietly hides it, depending on states.create and autocreate. Create and
 * Destroy flip states.create, toggle the game object, and fire the OnCreate and OnDestroy hooks;
 * Destroy also returns a pooled node's index to its pool. Most helpers branch on GetComponent,
 * choosing RectTransform or plain transform for position and each renderer type for color and
 * fade.
 */
using UnityEngine;
using UnityEngine.UI;
using Button = Telretor.Entities.Button;

namespace Telretor {

	public class Node : Tweener {

		[Header("Node settings")]

		public bool autocreate;
		[HideInInspector]
		public int index;
		[HideInInspector]
		public Pool pool;
		[HideInInspector]
		public States states;

		/* VIRTUAL METHODS */

		protected virtual void Awake() {
			// OnStart runs from Awake, before Start decides between Create and Destroy, so
			// subclasses can set up state that OnCreate relies on.
			OnStart();
		}
		protected virtual void Start() {
			// Destroy(false) skips the states.create guard, so a node that was never created is
			// still deactivated (and handed back to its pool if pooled), but OnDestroy is not
			// called.
			if (!states.create && !autocreate) Destroy(false);
			else Create();
		}
		/// <summary>
		/// Does nothing if the node is already created, so repeated calls fire OnCreate once;
		/// action false activates without the hook. Returns this so calls can be chained.
		/// </summary>
		public Node Create(bool action = true) {
			if (!states.create) {
				states.create = true;
				gameObject.SetActive(true);
				if (action) OnCreate();
			}
			return this;
		}
		public void Destroy(bool action = true) {
			// With action true, only a created node is torn down, so OnDestroy fires once per
			// Create; with action false the body always runs, even on an already destroyed node.
			if (states.create || !action) {
				states.create = false;
				// Deactivating triggers OnDisable, which already stops tweens before the OnDestroy
				// hook runs.
				gameObject.SetActive(false);
				if (states.pool) {
					pool.Destroy(index);
				}
				if (action) OnDestroy();
			}
		}
		protected virtual void OnStart() { }
		protected virtual void OnCreate() { }
		/// <summary>
		/// Unity also sends a message with this name when the object is truly destroyed, so tweens
		/// are stopped then as well.
		/// </summary>
		protected virtual void OnDestroy() {
			StopTweens();
		}
		protected virtual void OnEnable() { }
		/// <summary>
		/// Runs whenever the object is deactivated, including from Destroy, so no tween keeps
		/// driving a hidden node.
		/// </summary>
		protected virtual void OnDisable() {
			StopTweens();
		}
		protected virtual void OnBecameInvisible() { }
		protected virtual void OnBecameVisible() { }
		protected virtual void Update() { }
		protected virtual void FixedUpdate() { }

		/* METHODS */

		public virtual void ChangeSprite(Sprite sprite) {
			// Every attached renderer type is updated, not just the first match; the Image is then
			// resized to the new sprite's native size, and the Button's onPointerExit and
			// onEnabled sprites are overwritten with the same sprite.
			if (GetComponent<SpriteRenderer>() != null) {
				GetComponent<SpriteRenderer>().sprite = sprite;
			}
			if (GetComponent<Image>() != null) {
				GetComponent<Image>().sprite = sprite;
			}
			if (GetComponent<Image>() != null) {
				GetComponent<Image>().SetNativeSize();
			}
			if (GetComponent<Button>() != null) {
				GetComponent<Button>().sprites.onPointerExit = sprite;
			}
			if (GetComponent<Button>() != null) {
				GetComponent<Button>().sprites.onEnabled = sprite;
			}
		}
		public virtual void Animate(string animation) {
			GetComponent<Animation>().Play(animation);
		}
		public virtual void SetParent(Node parent) {
			// worldPositionStays is false, so the local position, rotation and scale are kept
			// relative to the new parent; a null parent moves the node to the scene root.
			transform.SetParent(parent == null ? null : parent.transform, false);
		}
		public virtual void SetFlipX(bool flip) {
			GetComponent<SpriteRenderer>().flipX = flip;
		}
		public virtual void SetFlipY(bool flip) {
			GetComponent<SpriteRenderer>().flipY = flip;
		}
		public virtual void SetPosition(double x, double y, double z) {
			SetPosition(new Vector3((float)x, (float)y, (float)z));
		}
		public virtual void SetPosition(double x, double y) {
			SetPosition(new Vector2((float)x, (float)y));
		}
		/// <summary>
		/// Keeps the current Z: SetPosition(3, 4) on a node at z = -1 ends at (3, 4, -1).
		/// </summary>
		public virtual void SetPosition(Vector2 position) {
			SetPosition(new Vector3(position.x, position.y, GetPositionZ()));
		}
		public virtual void SetPositionX(double x) {
			SetPosition(new Vector2((float)x, GetPositionY()));
		}
		public virtual void SetPositionY(double y) {
			SetPosition(new Vector2(GetPositionX(), (float)y));
		}
		public virtual void SetPositionZ(double z) {
			SetPosition(new Vector3(GetPositionX(), GetPositionY(), (float)z));
		}
		public virtual void SetPosition(Vector3 position) {
			// UI elements are placed by anchoredPosition3D, relative to their anchors; other
			// objects use localPosition.
			if (GetComponent<RectTransform>() == null) transform.localPosition = position;
			else GetComponent<RectTransform>().anchoredPosition3D = position;
		}
		public virtual Vector2 GetPosition() {
			if (GetComponent<RectTransform>() == null) return transform.localPosition;
			else return GetComponent<RectTransform>().anchoredPosition;
		}
		public virtual float GetPositionX() {
			if (GetComponent<RectTransform>() == null) return transform.localPosition.x;
			else return GetComponent<RectTransform>().anchoredPosition.x;
		}
		public virtual float GetPositionY() {
			if (GetComponent<RectTransform>() == null) return transform.localPosition.y;
			else return GetComponent<RectTransform>().anchoredPosition.y;
		}
		public virtual float GetPositionZ() {
			// Z is read from localPosition for both kinds of transform.
			return transform.localPosition.z;
		}
		public virtual float GetWidth() {
			// A SpriteRenderer takes priority over a RectTransform; sprite bounds are in unscaled
			// local units. With neither component the result is 0.
			if (GetComponent<SpriteRenderer>() != null) return GetComponent<SpriteRenderer>().sprite.bounds.size.x;
			if (GetComponent<RectTransform>() != null) return GetComponent<RectTransform>().rect.width;
			return 0;
		}
		public virtual float GetHeight() {
			if (GetComponent<SpriteRenderer>() != null) return GetComponent<SpriteRenderer>().sprite.bounds.size.y;
			if (GetComponent<RectTransform>() != null) return GetComponent<RectTransform>().rect.height;
			return 0;
		}
		public virtual float GetWidthScaled() {
			// Both scaled sizes use only the X scale: height 2 with scale (1, 3, 1) gives 2, not
			// 6.
			return GetWidth() * GetScale();
		}
		public virtual float GetHeightScaled() {
			return GetHeight() * GetScale();
		}
		public virtual void SetScale(double scale) {
			SetScale(new Vector3((float)scale, (float)scale, (float)scale));
		}
		public virtual void SetScale(double x, double y, double z) {
			SetScale(new Vector3((float)x, (float)y, (float)z));
		}
		public virtual void SetScale(Vector3 scale) {
			transform.localScale = scale;
		}
		public virtual void SetScaleX(double scale) {
			SetScale(new Vector3((float)scale, GetScaleY(), GetScaleZ()));
		}
		public virtual void SetScaleY(double scale) {
			SetScale(new Vector3(GetScaleX(), (float)scale, GetScaleZ()));
		}
		public virtual void SetScaleZ(double scale) {
			SetScale(new Vector3(GetScaleX(), GetScaleY(), (float)scale));
		}
		public virtual float GetScale() {
			// Same as GetScaleX; it assumes uniform scale.
			return transform.localScale.x;
		}
		public virtual float GetScaleX() {
			return transform.localScale.x;
		}
		public virtual float GetScaleY() {
			return transform.localScale.y;
		}
		public virtual float GetScaleZ() {
			return transform.localScale.z;
		}
		public virtual void SetRotation(double x, double y, double z) {
			transform.localEulerAngles = new Vector3((float)x, (float)y, (float)z);
		}
		public virtual void SetRotation(double rotation) {
			// Resets X and Y rotation to 0, leaving only a 2D spin about Z.
			transform.localEulerAngles = new Vector3(0, 0, (float)rotation);
		}
		public virtual void SetRotationX(double rotation) {
			transform.localEulerAngles = new Vector3((float)rotation, transform.localEulerAngles.y, transform.localEulerAngles.z);
		}
		public virtual void SetRotationY(double rotation) {
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, (float)rotation, transform.localEulerAngles.z);
		}
		public virtual void SetRotationZ(double rotation) {
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, (float)rotation);
		}
		/// <summary>
		/// Alpha defaults to 1, fully opaque.
		/// </summary>
		public virtual void SetColor(double r, double g, double b, double a = 1f) {
			SetColor(new Color((float)r, (float)g, (float)b, (float)a));
		}
		/// <summary>
		/// Applies the color to every matching component present, so an object with both an Image
		/// and a Text gets both tinted.
		/// </summary>
		public virtual void SetColor(Color color) {
			if (null != GetComponent<SpriteRenderer>()) {
				SetColor(GetComponent<SpriteRenderer>(), color);
			}
			if (null != GetComponent<Image>()) {
				SetColor(GetComponent<Image>(), color);
			}
			if (null != GetComponent<MeshRenderer>()) {
				SetColor(GetComponent<MeshRenderer>(), color);
			}
			if (null != GetComponent<Text>()) {
				SetColor(GetComponent<Text>(), color);
			}
			if (null != GetComponent<TextMesh>()) {
				SetColor(GetComponent<TextMesh>(), color);
			}
		}
		public virtual void SetColor(SpriteRenderer component, Color color) {
			component.color = color;
		}
		public virtual void SetColor(Image component, Color color) {
			component.color = color;
		}
		public virtual void SetColor(MeshRenderer component, Color color) {
			// Writing through material rather than sharedMaterial gives this renderer its own
			// material copy, so other objects using the same material keep their color.
			component.material.color = color;
		}
		public virtual void SetColor(Text component, Color color) {
			component.color = color;
		}
		public virtual void SetColor(TextMesh component, Color color) {
			component.color = color;
		}
		public virtual Color GetColor() {
			// Reads only the SpriteRenderer, with no null check.
			return GetComponent<SpriteRenderer>().color;
		}
		/// <summary>
		/// Alpha is set on every matching component; a CanvasGroup multiplies with its graphics'
		/// alpha, so SetFade(0.5) on an object with both a CanvasGroup and an Image shows at 0.25.
		/// </summary>
		public virtual void SetFade(double fade) {
			if (null != GetComponent<CanvasGroup>()) {
				SetFade(GetComponent<CanvasGroup>(), fade);
			}
			if (null != GetComponent<SpriteRenderer>()) {
				SetFade(GetComponent<SpriteRenderer>(), fade);
			}
			if (null != GetComponent<Image>()) {
				SetFade(GetComponent<Image>(), fade);
			}
			if (null != GetComponent<TextMesh>()) {
				SetFade(GetComponent<TextMesh>(), fade);
			}
			if (null != GetComponent<Text>()) {
				SetFade(GetComponent<Text>(), fade);
			}
			if (null != GetComponent<MeshRenderer>()) {
				SetFade(GetComponent<MeshRenderer>(), fade);
			}
		}
		public virtual void SetFade(SpriteRenderer component, double fade) {
			// Keeps the red, green and blue channels and replaces only alpha; the other
			// per-component overloads do the same.
			component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
		}
		public virtual void SetFade(Image component, double fade) {
			component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
		}
		public virtual void SetFade(TextMesh component, double fade) {
			component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
		}
		public virtual void SetFade(Text component, double fade) {
			component.color = new Color(component.color.r, component.color.g, component.color.b, (float)fade);
		}
		public virtual void SetFade(MeshRenderer component, double fade) {
			component.material.color = new Color(component.material.color.r, component.material.color.g, component.material.color.b, (float)fade);
		}
		public virtual void SetFade(CanvasGroup component, double fade) {
			component.alpha = (float)fade;
		}
		public virtual Vector3 GetVelocity() {
			// A 3D Rigidbody is checked first; a Rigidbody2D velocity becomes a Vector3 with z =
			// 0, and with no body the result is zero.
			if (GetComponent<Rigidbody>()) return GetComponent<Rigidbody>().velocity;
			else if (GetComponent<Rigidbody2D>()) return GetComponent<Rigidbody2D>().velocity;
			return new Vector3(0, 0, 0);
		}
		public virtual float GetVelocityX() {
			return GetVelocity().x;
		}
		public virtual float GetVelocityY() {
			return GetVelocity().y;
		}
		public virtual float GetVelocityZ() {
			return GetVelocity().z;
		}
		public virtual void SetVelocity(Vector3 velocity) {
			if (GetComponent<Rigidbody>()) GetComponent<Rigidbody>().velocity = velocity;
			// If both bodies are present, both are set; the 2D body drops z.
			if (GetComponent<Rigidbody2D>()) GetComponent<Rigidbody2D>().velocity = velocity;
		}
		public virtual void SetVelocity(double x, double y, double z) {
			SetVelocity(new Vector3((float)x, (float)y, (float)z));
		}
		public virtual void SetVelocity(double x, double y) {
			// Sets z to 0 rather than keeping the current z velocity.
			SetVelocity(new Vector3((float)x, (float)y, 0));
		}
		public virtual void SetVelocityX(double x) {
			// The single-axis setters keep the other two axes from GetVelocity, so on a 2D body z
			// stays 0.
			SetVelocity(new Vector3((float)x, GetVelocity().y, GetVelocity().z));
		}
		public virtual void SetVelocityY(double y) {
			SetVelocity(new Vector3(GetVelocity().x, (float)y, GetVelocity().z));
		}
		public virtual void SetVelocityZ(double z) {
			SetVelocity(new Vector3(GetVelocity().x, GetVelocity().y, (float)z));
		}
		public virtual void SetSimulate(bool simulated) {
			// This setter and the other gravity and body-type setters only affect a Rigidbody2D
			// and silently do nothing without one; the matching getters do not check.
			if (GetComponent<Rigidbody2D>()) GetComponent<Rigidbody2D>().simulated = simulated;
		}
		public virtual void SetGravityScale(double scale) {
			if (GetComponent<Rigidbody2D>()) GetComponent<Rigidbody2D>().gravityScale = (float)scale;
		}
		public virtual float GetGravityScale() {
			return GetComponent<Rigidbody2D>().gravityScale;
		}
		public virtual void SetBodyType(RigidbodyType2D type) {
			if (GetComponent<Rigidbody2D>()) GetComponent<Rigidbody2D>().bodyType = type;
		}
		public virtual RigidbodyType2D GetBodyType() {
			return GetComponent<Rigidbody2D>().bodyType;
		}
		public virtual void EnableTrail(bool clear = true) {
			if (GetComponent<TrailRenderer>()) {
				GetComponent<TrailRenderer>().enabled = true;
				// Clearing drops old trail points so a node re-enabled after a jump does not draw
				// a streak from its previous position.
				if (clear) GetComponent<TrailRenderer>().Clear();
			}
		}
		public virtual void DisableTrail() {
			if (GetComponent<TrailRenderer>()) GetComponent<TrailRenderer>().enabled = false;
		}

		/* STRUCTS */

		public struct States {
			/// <summary>
			/// True from Create until Destroy; guards both against running twice.
			/// </summary>
			public bool create;
			/// <summary>
			/// When set, Destroy reports index back to pool.
			/// </summary>
			public bool pool;
		}
	}
}
