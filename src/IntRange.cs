/*
 * Holds a start and an end, made from one number or parsed from text such as "2..5" or "2;5".
 */
using System;

internal class IntRange
{
	internal IntRange(int i)
	{
		int start;
		int end = start = i;
		this.start = start;
		this.end = end;
	}

	internal IntRange(string str)
	{
		// A single value such as "7" sets both ends to 7; a part that is not a number makes
		// int.Parse throw.
		string text = str.Replace("..", ";");
		char[] separator = new char[] { ';' };
		string[] array = text.Split(separator);
		if (array.Length > 0)
		{
			this.start = int.Parse(array[0]);
		}
		if (array.Length > 1)
		{
			this.end = int.Parse(array[1]);
		}
		else
		{
			this.end = this.start;
		}
	}

	internal int start;

	internal int end;
}
