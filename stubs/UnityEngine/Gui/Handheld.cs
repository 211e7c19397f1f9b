// Engine stand-in: Unity's Handheld and Gizmos -- a spinner and editor-only drawing, nothing to show without a screen.
namespace UnityEngine
{
	public static class Handheld
	{
		public static void StartActivityIndicator()
		{
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
