/*
 * Extension helpers for camera coordinate conversion, vector copying and comparison, random
 * spread, asset paths, clip playback, sorting order and hex colour parsing. The conversions and
 * Play all use Camera.main.
 */
using UnityEngine;
using System.Linq;

public static class MyExtensions {

	public static Vector2 ToWorld(this Vector2 vector) {
		// The Vector2 forms pass z as 0 and drop z from the result.
		return (Vector2) Camera.main.ScreenToWorldPoint(new Vector3(vector.x, vector.y));
	}

	public static Vector2 ToScreen(this Vector2 vector) {
		return (Vector2) Camera.main.WorldToScreenPoint(new Vector3(vector.x, vector.y));
	}

	public static Vector3 ToWorld(this Vector3 vector) {
		return Camera.main.ScreenToWorldPoint(vector);
	}
	
	public static Vector3 ToScreen(this Vector3 vector) {
		return Camera.main.WorldToScreenPoint(vector);
	}

	public static Vector3 Clone (this Vector3 vector) {
		return new Vector3(vector.x, vector.y, vector.z);
	}

	public static bool Equals (this Vector3 vector1, Vector3 vector2) {
		// Vector3 == allows a tiny tolerance, so this comparison is approximate.
		return vector1 - vector2 == Vector3.zero;
	}

	public static float Randomize(this float value, float range = 0.25f) {
		// With range 0.25, a value of 10 yields a result between 7.5 and 12.5.
		return Random.Range(value-value*range, value+value*range);
	}
	
	public static string AssetPath(this string path) {
		string dataPath = Application.dataPath.Replace("/", "\\");
		string assetPath = path.Replace("/", "\\");
		// Both strings use backslashes before the data path prefix is replaced. For example, with
		// data path C:/P/Assets, the path C:/P/Assets/a.png becomes Assets\a.png.
		assetPath = assetPath.Replace(dataPath, "Assets");
		return assetPath;
	}

	public static void Play(this AudioClip clip) {
		AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
	}

	public static void SetSortingOrder(this Transform transform, int offset) {
		// Shifts every renderer in the hierarchy, root included; order 3 with offset 5 becomes 8.
		transform.GetComponentsInChildren<Renderer>().ToList().ForEach(r => r.sortingOrder += offset);
	}
	
	public static Color ToColor(this string hexStr)
	{
		// Reads exactly the first six hex digits after removing #. For example, #FF8000 gives r 1,
		// g 128/255 and b 0, with alpha 1. Fewer than six characters throws.
		string hex = hexStr.ToUpper().Replace("#", string.Empty);
		float r = (float) ((HexToInt(hex[1]) + HexToInt(hex[0]) * 16)/255.0);
		float g = (float) ((HexToInt(hex[3]) + HexToInt(hex[2]) * 16)/255.0);
		float b = (float) ((HexToInt(hex[5]) + HexToInt(hex[4]) * 16)/255.0);
		return new Color(r, g, b);
	}
	
	private static int HexToInt(char hexChar)
	{
		switch(hexChar)
		{
		case '0': return 0;
		case '1': return 1;
		case '2': return 2;
		case '3': return 3;
		case '4': return 4;
		case '5': return 5;
		case '6': return 6;
		case '7': return 7;
		case '8': return 8;
		case '9': return 9;
		case 'A': return 10;
		case 'B': return 11;
		case 'C': return 12;
		case 'D': return 13;
		case 'E': return 14;
		case 'F': return 15;
		}
		// ToColor upper-cases its input first, so only upper-case letters are matched here; any
		// other character gives -1.
		return -1;
	}
}
