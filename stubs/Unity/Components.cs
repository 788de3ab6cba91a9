// Stand-in for Unity (UnityEngine, UnityEngine.UI): renderers, camera, textures and PNG, physics, audio and UI.
// Plain: they keep what is set; the camera fills its texture with its background colour; bodies fall.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {

	public class Sprite : Object {

		public Sprite(string name, float width, float height) {
			this.name = name;
			bounds = new Bounds(new Vector3(0, 0, 0), new Vector3(width, height, 0));
		}
		public Bounds bounds { get; }
	}

	public class Material : Object {

		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component {

		public bool enabled = true;
		public int sortingOrder;
		Material shared;
		[NonSerialized] bool own;

		// This renderer's own material, made on first use from the one it shares with its original.
		public Material material {
			get {
				if (!own) {
					Material made = new Material();
					if (shared != null) made.color = shared.color;
					shared = made;
					own = true;
				}
				return shared;
			}
		}
	}

	public class SpriteRenderer : Renderer {

		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
		public bool flipX;
		public bool flipY;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer {

		/// <summary>
		/// Clear does nothing in this stub, while Unity's TrailRenderer.Clear removes every point
		/// of the trail.
		/// </summary>
		public void Clear() { }
	}

	public class TextMesh : Component {

		public string text;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class CanvasGroup : Behaviour {

		public float alpha = 1;
	}

	public class Animation : Behaviour {

		/// <summary>
		/// Always returns true in this stub, while Unity returns false when the named animation
		/// cannot be played.
		/// </summary>
		public bool Play(string animation) {
			return true;
		}
	}

	public class Camera : Behaviour {

		public float orthographicSize = 5;
		public Color backgroundColor;
		public RenderTexture targetTexture;

		// Orthographic: the screen's centre is the camera's position, 2 × orthographicSize / Screen.height units a pixel.
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float unit = 2 * orthographicSize / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
		}
		public void Render() {
			if (targetTexture == null) return;
			byte[] pixel = { Byte(backgroundColor.r), Byte(backgroundColor.g), Byte(backgroundColor.b), Byte(backgroundColor.a) };
			for (int i = 0; i < targetTexture.pixels.Length; i++) targetTexture.pixels[i] = pixel[i & 3];
		}
		static byte Byte(float value) {
			return (byte)System.Math.Round(System.Math.Clamp(value, 0, 1) * 255);
		}
	}

	// RGBA, 4 bytes a pixel, row 0 at the bottom.
	public class Texture : Object {

		internal byte[] pixels;

		internal Texture(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 4];
		}
		public int width { get; }
		public int height { get; }
	}

	public class RenderTexture : Texture {

		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth) : base(width, height) { }
	}

	public class Texture2D : Texture {

		public Texture2D(int width, int height) : base(width, height) { }

		public void ReadPixels(Rect source, int destX, int destY) {
			RenderTexture from = RenderTexture.active;
			// With no active RenderTexture this stub reads nothing, while Unity then reads from
			// the screen.
			if (from == null) return;
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) {
					int fx = (int)source.x + x, fy = (int)source.y + y, tx = destX + x, ty = destY + y;
					if (fx < 0 || fy < 0 || fx >= from.width || fy >= from.height || tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
					Array.Copy(from.pixels, (fy * from.width + fx) * 4, pixels, (ty * width + tx) * 4, 4);
				}
			}
		}
		/// <summary>
		/// Apply does nothing here because pixels already holds what ReadPixels wrote, while
		/// Unity's Apply uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		public byte[] EncodeToPNG() {
			MemoryStream data = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Optimal, true)) {
				for (int y = height - 1; y >= 0; y--) {
					zlib.WriteByte(0);
					zlib.Write(pixels, y * width * 4, width * 4);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", data.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(MemoryStream png, string type, byte[] data) {
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			byte[] number = new byte[4];
			BigEndian(number, 0, (uint)data.Length);
			png.Write(number);
			png.Write(body);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(number, 0, ~crc);
			png.Write(number);
		}
		static void BigEndian(byte[] buffer, int at, uint value) {
			buffer[at] = (byte)(value >> 24);
			buffer[at + 1] = (byte)(value >> 16);
			buffer[at + 2] = (byte)(value >> 8);
			buffer[at + 3] = (byte)value;
		}
	}

	public class Rigidbody : Component {

		public Vector3 velocity;
	}

	public enum RigidbodyType2D { Dynamic, Static }

	public class Rigidbody2D : Component {

		public Vector2 velocity;
		public bool simulated = true;
		public float gravityScale = 1;
		public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

		// One fixed step: gravity, then motion; no collisions.
		internal void Step(float step) {
			if (!simulated || bodyType != RigidbodyType2D.Dynamic || !gameObject.activeInHierarchy) return;
			velocity = new Vector2(velocity.x + Physics2D.gravity.x * gravityScale * step, velocity.y + Physics2D.gravity.y * gravityScale * step);
			Vector3 position = transform.position;
			transform.position = new Vector3(position.x + velocity.x * step, position.y + velocity.y * step, position.z);
		}
	}

	public static class Physics2D {

		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	public class Collider2D : Behaviour { }

	public class Collision2D {

		public Collision2D(GameObject other) {
			gameObject = other;
		}
		public GameObject gameObject { get; }
	}

	public class AudioClip : Object {

		public AudioClip(string name) {
			this.name = name;
		}
	}

	public class AudioSource : Behaviour {

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;

		// Records "sound <clip> volume <v> pitch <p>"; as in Unity, a disabled or inactive source plays nothing.
		public void Play() {
			if (!enabled || !gameObject.activeInHierarchy) return;
			Host.Record("sound " + (clip == null ? "none" : clip.name) + " volume " + Round(volume) + " pitch " + Round(pitch));
		}
		static string Round(float value) {
			return System.Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
		}
	}
}

namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {

		public Color color = new Color(1, 1, 1, 1);
	}

	public class Image : Graphic {

		public Sprite sprite;
		public float fillAmount = 1;

		/// <summary>
		/// Takes the size from the sprite's bounds and leaves the anchors alone, while Unity works
		/// the size out from the sprite's pixel rect and also sets anchorMax to anchorMin.
		/// </summary>
		public void SetNativeSize() {
			if (sprite != null && transform is RectTransform rect) rect.sizeDelta = new Vector2(sprite.bounds.size.x, sprite.bounds.size.y);
		}
	}

	public class Text : Graphic {

		public string text;
	}

	public class ScrollRect : MonoBehaviour {

		public enum MovementType { Elastic, Clamped }

		public MovementType movementType;

		/// <summary>
		/// Does nothing in this stub, while Unity's StopMovement sets the scroll velocity to zero.
		/// </summary>
		public void StopMovement() { }
	}
}
