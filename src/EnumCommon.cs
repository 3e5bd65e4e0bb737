/*
 * Wraps Enum.Parse in generic helpers. The short overloads ignore case, and TryParse turns any
 * parse exception into false with the result set to default(T).
 */
using System;
using UnityEngine;


//===================================================
// Enum型の変換用のクラスです。
//===================================================
public static class EnumCommon
{
	public static T Parse<T>(string value)
	{
		return Parse<T>(value, true);
	}

	public static T Parse<T>(string value, bool ignoreCase)
	{
		return (T) Enum.Parse(typeof(T), value, ignoreCase);
	}

	public static bool TryParse<T>(string value, out T result)
	{
		return TryParse(value, true, out result);
	}

	public static bool TryParse<T>(string value, bool ignoreCase, out T result)
	{
		try
		{
			result = (T) Enum.Parse(typeof(T), value, ignoreCase);
			return true;
		}
		catch
		{
			result = default(T);
			return false;
		}
	}

}
