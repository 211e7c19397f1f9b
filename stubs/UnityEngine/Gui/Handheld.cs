// Engine stand-in: Unity's Handheld (activity indicator state kept) and Gizmos (editor-only drawing, nothing to show).
namespace UnityEngine
{
	public static class Handheld
	{
		public static bool ActivityIndicatorShown { get; private set; }

		public static void StartActivityIndicator()
		{
			ActivityIndicatorShown = true;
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
