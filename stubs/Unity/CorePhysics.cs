// Stand-in for Unity's physics queries, camera and input (UnityEngine): box colliders, raycasts,
// trigger messages each fixed step, a perspective camera looking along +z, the mouse, keys,
// axes and touches a host sets, and the OnMouseDown/Drag/Up messages they cause. No rigid-body
// simulation: only what the scripts' results depend on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		// World-space box around the collider; exact for the game's 90 degree turns.
		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Quaternion r = transform.rotation;
			Vector3 c = transform.position + r * LocalCenter, h = LocalSize * 0.5f, e = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				Vector3 axis = Vector3.zero;
				axis[i] = h[i];
				Vector3 a = r * axis;
				e += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
			}
			min = c - e;
			max = c + e;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public static class Physics
	{
		const float Epsilon = 1e-4f;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static Collider[] Live()
		{
			return Engine.LiveObjects().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(origin, direction, out h, Mathf.Infinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
		public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray.origin, ray.direction, out h, maxDistance); }

		// The nearest hit within maxDistance; a collider holding the ray's origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (Collider c in Live()) {
				Vector3 min, max;
				c.Bounds(out min, out max);
				if (Inside(origin, min, max)) continue;
				float near = 0, far = float.PositiveInfinity;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Math.Abs(d[i]) < 1e-8f) {
						miss = origin[i] < min[i] || origin[i] > max[i];
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (!miss && near <= maxDistance && near < best) {
					best = near;
					hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Inside(Vector3 p, Vector3 min, Vector3 max)
		{
			for (int i = 0; i < 3; i++) if (p[i] <= min[i] + Epsilon || p[i] >= max[i] - Epsilon) return false;
			return true;
		}

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 amin, amax, bmin, bmax;
			a.Bounds(out amin, out amax);
			b.Bounds(out bmin, out bmax);
			for (int i = 0; i < 3; i++) if (Math.Min(amax[i], bmax[i]) - Math.Max(amin[i], bmin[i]) <= Epsilon) return false;
			return true;
		}

		// One fixed step: OnTriggerEnter/Stay/Exit for pairs where one collider is a trigger.
		internal static void Simulate()
		{
			Collider[] live = Live();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
					if ((live[i].isTrigger || live[j].isTrigger) && live[i].gameObject != live[j].gameObject && Overlap(live[i], live[j]))
						now.Add((live[i], live[j]));
			foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in touching) if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed && pair.Item1.enabled && pair.Item2.enabled) Send(pair, "OnTriggerExit");
			touching = now;
		}

		static void Send((Collider, Collider) pair, string message)
		{
			pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
			if (!pair.Item2.destroyed) pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset() { touching.Clear(); }
	}

	/// <summary>
	/// Only a perspective camera, with the vertical field of view spanning the whole screen height;
	/// Unity's orthographic mode and viewport rect have no counterpart in this stub.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;

		public static Camera main {
			get { return Engine.LiveObjects().Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		float HalfHeight(float depth) { return depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z), cx = Screen.width / 2f, cy = Screen.height / 2f;
			Vector3 local = new Vector3((p.x - cx) / cy * h, (p.y - cy) / cy * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = HalfHeight(local.z), cx = Screen.width / 2f, cy = Screen.height / 2f;
			return new Vector3(cx + local.x / h * cy, cy + local.y / h * cy, local.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly bool[] buttons = new bool[3], previous = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touches = new Touch[0];
		static GameObject mouseTarget;

		/// <summary>Set by the host; read by scripts as in Unity.</summary>
		public static Vector3 mousePosition { get; set; }
		/// <summary>This frame's typed text; the host sets it before a frame, and it clears after.</summary>
		public static string inputString { get; set; } = "";

		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return buttons[button] && !previous[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && previous[button]; }
		/// <summary>
		/// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
		/// axis that is not set up; a set value comes back exactly as set, with none of the
		/// sensitivity or gravity smoothing Unity can apply.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetTouches(params Touch[] current) { touches = current; }

		internal static void Reset()
		{
			Array.Clear(buttons, 0, 3); Array.Clear(previous, 0, 3);
			axes.Clear(); touches = new Touch[0]; mouseTarget = null;
			mousePosition = Vector3.zero; inputString = "";
			Physics.Reset();
		}

		// OnMouseDown to the collider under the pointer, OnMouseDrag while held, OnMouseUp to the same object.
		internal static void SendMouseEvents()
		{
			// Only OnMouseDown, OnMouseDrag and OnMouseUp are sent from here; Unity also sends
			// OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton, which this stub never
			// sends.
			if (GetMouseButtonDown(0)) {
				Camera cam = Camera.main;
				RaycastHit hit;
				mouseTarget = cam != null && Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit) ? hit.collider.gameObject : null;
				if (mouseTarget != null) mouseTarget.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			} else if (buttons[0] && mouseTarget != null) {
				mouseTarget.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			} else if (GetMouseButtonUp(0) && mouseTarget != null) {
				mouseTarget.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				mouseTarget = null;
			}
		}

		internal static void EndFrame()
		{
			Array.Copy(buttons, previous, 3);
			inputString = "";
		}
	}
}
