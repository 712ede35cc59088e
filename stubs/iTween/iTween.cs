// Stand-in for iTween (Bob Berkebile's tweening library): a tween jumps to its end state at once.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
	}

	public enum LoopType
	{
		none,
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hashTable[args[i]] = args[i + 1];
		return hashTable;
	}

	/// <summary>Puts the object at the end of "path", or at the given "x"/"y"/"z" (world space).</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] path = args["path"] as Vector3[];
		if (path != null && path.Length > 0)
			target.transform.position = path[path.Length - 1];
		else
			target.transform.position = EndValue(target.transform.position, args);
	}

	/// <summary>Turns the object to the given "x"/"y"/"z" Euler angles (world space).</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		target.transform.eulerAngles = EndValue(target.transform.eulerAngles, args);
	}

	static Vector3 EndValue(Vector3 from, Hashtable args)
	{
		if (args.Contains("x")) from.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) from.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) from.z = Convert.ToSingle(args["z"]);
		return from;
	}
}
