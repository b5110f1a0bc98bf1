// Stand-in for Unity's immediate-mode GUI (UnityEngine): GUI, GUILayout, GUIStyle,
// GUILayoutOption, ScaleMode and TextAnchor. Nothing is drawn; the draw calls of the latest frame
// that drew anything are recorded in GUI.drawn so a test can see what a HUD or overlay would show.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
	}

	public sealed class GUILayoutOption
	{
		internal readonly string type;
		internal readonly object value;

		internal GUILayoutOption(string type, object value)
		{
			this.type = type;
			this.value = value;
		}
	}

	public static class GUI
	{
		// One recorded draw call: kind is "DrawTexture", "Box" or "Label"; rect is as passed (for
		// GUILayout.Label, the rect of the enclosing area); matrix is GUI.matrix at the time.
		public struct DrawCall
		{
			public string kind;
			public Rect rect;
			public string text;
			public Texture texture;
			public Matrix4x4 matrix;
		}

		private static int recordedFrame = -1;

		// The draw calls of the latest frame (Time.frameCount) that drew anything, in order.
		public static readonly List<DrawCall> drawn = new List<DrawCall>();

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1));

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			Record("DrawTexture", position, null, image);
		}

		public static void Box(Rect position, string text)
		{
			Record("Box", position, text, null);
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", position, text, null);
		}

		internal static void Reset()
		{
			drawn.Clear();
			recordedFrame = -1;
			matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1));
		}

		internal static void Record(string kind, Rect rect, string text, Texture texture)
		{
			if (recordedFrame != Time.frameCount)
			{
				drawn.Clear();
				recordedFrame = Time.frameCount;
			}
			drawn.Add(new DrawCall { kind = kind, rect = rect, text = text, texture = texture, matrix = matrix });
		}
	}

	public static class GUILayout
	{
		private static readonly Stack<Rect> areas = new Stack<Rect>();

		public static void BeginArea(Rect screenRect)
		{
			areas.Push(screenRect);
		}

		public static void EndArea()
		{
			if (areas.Count > 0)
				areas.Pop();
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("Label", areas.Count > 0 ? areas.Peek() : new Rect(0, 0, Screen.width, Screen.height), text, null);
		}

		public static GUILayoutOption ExpandHeight(bool expand)
		{
			return new GUILayoutOption("ExpandHeight", expand);
		}
	}
}
