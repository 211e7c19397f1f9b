// Stand-in for Prime31's Utils helper (shipped with the Android plug-ins): logs an object, a list item by item.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			IEnumerable items = obj as IEnumerable;
			if(items == null || obj is string)
			{
				Debug.Log(obj == null ? "null" : obj.ToString());
				return;
			}
			int count = 0;
			foreach(object item in items)
				Debug.Log("[" + count++ + "] " + (item == null ? "null" : item.ToString()));
			if(count == 0)
				Debug.Log("(empty)");
		}
	}
}
