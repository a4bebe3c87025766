/*
 * Static helpers for Unix-time conversion and for a date label that shows the time for today and
 * the date otherwise. They also cover percentage arithmetic, rectangle overlap tests (some
 * adjusted for a scroll offset) and a point-in-polygon test.
 */
using System;
using UnityEngine;

public static class Utility
{
	public static string ConvertDate(object inputdate)
	{
		// inputdate must be a boxed int, since any other boxed type throws on the cast. The stamp
		// is converted to local time and then counted again as seconds, so it can be compared with
		// the seconds to today's local midnight. A value after midnight and before midnight plus
		// 86400 prints as HH:mm; exactly midnight, or any other day, prints as dd/MM/yyyy.
		DateTime dateTimeFromUnixTime = Utility.GetDateTimeFromUnixTime((uint)((int)inputdate));
		TimeSpan timeSpan = dateTimeFromUnixTime - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		TimeSpan t = DateTime.Today - new DateTime(1970, 1, 1, 0, 0, 0, 0);
		int num = (int)t.TotalSeconds;
		uint num2 = (uint)timeSpan.TotalSeconds;
		uint num3 = (uint)(num + 86400);
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		dateTime = dateTime.AddSeconds(num2);
		string result = string.Empty;
		if ((long)num2 > (long)num && num2 < num3)
		{
			result = string.Format("{0:HH:mm}", dateTime);
		}
		else
		{
			result = string.Format("{0:dd/MM/yyyy}", dateTime);
		}
		return result;
	}

	public static int GetSizeDirectory(string path_pack)
	{
		return 0;
	}

	public static void DeleteDirectory(string path)
	{
	}

	public static int GetUnixTimeFromDateTime(DateTime tm)
	{
		// ToLocalTime leaves a Local-kind value unchanged and converts other kinds as UTC. The
		// seconds are then counted from the Unix epoch.
		return (int)(TimeZone.CurrentTimeZone.ToLocalTime(tm) - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
	}

	public static DateTime GetDateTimeFromUnixTime(uint seconds)
	{
		DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		dateTime = dateTime.AddSeconds(seconds);
		return TimeZone.CurrentTimeZone.ToLocalTime(dateTime);
	}

	public static bool CompareColor(Color c1, Color c2)
	{
		return Mathf.Approximately(c1.r, c2.r) && Mathf.Approximately(c1.g, c2.g) && Mathf.Approximately(c1.b, c2.b) && Mathf.Approximately(c1.a, c2.a);
	}

	public static float CalculatePercentage(float part, float whole)
	{
		// For example, 25 of 200 gives 12.5, while a whole of zero yields infinity or NaN.
		return part / whole * 100f;
	}

	public static float ConvertPercentageToAbsoute(float whole, float percentage)
	{
		return whole * percentage * 0.01f;
	}

	public static bool RectIntersectionScroll(Rect rect, Rect scrollrect, Vector2 scrollposition)
	{
		// Moves the rect from content coordinates into the scroll view's frame by removing the
		// scroll offset and adding the view's origin.
		rect.x = rect.x - scrollposition.x + scrollrect.x;
		rect.y = rect.y - scrollposition.y + scrollrect.y;
		return Utility.RectIntersection(rect, scrollrect);
	}

	public static bool RectIntersection(Rect r1, Rect r2)
	{
		// Edges are inclusive, so rectangles that only touch count as intersecting.
		return ((r1.xMin >= r2.xMin && r1.xMin <= r2.xMax) || (r2.xMin >= r1.xMin && r2.xMin <= r1.xMax)) && ((r1.yMin >= r2.yMin && r1.yMin <= r2.yMax) || (r2.yMin >= r1.yMin && r2.yMin <= r1.yMax));
	}

	public static bool RectIntersectionScroll_2(Rect rect, Rect scrollrect, Vector2 scrollposition)
	{
		rect.x = rect.x - scrollposition.x + scrollrect.x;
		rect.y = rect.y - scrollposition.y + scrollrect.y;
		return Utility.RectIntersection2(rect, scrollrect);
	}

	public static bool RectIntersection2(Rect r1, Rect r2)
	{
		// Only the vertical spans are compared.
		return (r1.yMin >= r2.yMin && r1.yMin <= r2.yMax) || (r2.yMin >= r1.yMin && r2.yMin <= r1.yMax);
	}

	public static bool DotInPlane(Vector3[] arr, Vector2 point)
	{
		int i = 0;
		int num = arr.Length - 1;
		bool flag = false;
		while (i < arr.Length)
		{
			// Even-odd ray casting: each edge from arr[num] to arr[i] that straddles the point's y
			// and crosses to its right toggles the flag. The straddle test also keeps the division
			// away from a zero-height edge. z is ignored, and an empty array returns false.
			if (((arr[i].y > point.y) != arr[num].y > point.y) && point.x < (arr[num].x - arr[i].x) * (point.y - arr[i].y) / (arr[num].y - arr[i].y) + arr[i].x)
			{
				flag = !flag;
			}
			num = i++;
		}
		return flag;
	}
}
