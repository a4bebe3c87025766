/*
 * Parses per-building cost tables into display rows. GetCostData treats the first line as column
 * headers that steer formatting, the second as visible titles, and each later line as a level row.
 * Each row is stored twice under the same key: as raw fields in Table and as display cells from
 * BuildHtmlRow in HTMLTable. GetTableValues reads one row back and appends its formatted price
 * cell.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TableManager
{
	public class TableData
	{
		public List<string> Titles;

		public Dictionary<int, List<string>> HTMLTable;

		public Dictionary<int, List<string>> Table;

		public TableData()
		{
			HTMLTable = new Dictionary<int, List<string>>();
			Table = new Dictionary<int, List<string>>();
			Titles = new List<string>();
		}
	}

	/// <summary>
	/// The entries in every listed case total 100; a building that is not listed gets an empty
	/// list.
	/// </summary>
	internal static List<float> GetBuildingCosts(EBuildings bld)
	{
		List<float> result = new List<float>();
		switch (bld)
		{
		case EBuildings.golden_mine:
			result.Add(20f);
			result.Add(40f);
			result.Add(40f);
			break;
		case EBuildings.landscape:
			result.Add(15f);
			result.Add(35f);
			result.Add(25f);
			result.Add(25f);
			break;
		case EBuildings.stable:
			result.Add(30f);
			result.Add(35f);
			result.Add(35f);
			break;
		case EBuildings.tower:
			result.Add(15f);
			result.Add(35f);
			result.Add(25f);
			result.Add(25f);
			break;
		case EBuildings.wall:
			result.Add(20f);
			result.Add(40f);
			result.Add(40f);
			break;
		case EBuildings.cage:
			result.Add(15f);
			result.Add(35f);
			result.Add(25f);
			result.Add(25f);
			break;
		case EBuildings.road:
			result.Add(15f);
			result.Add(30f);
			result.Add(30f);
			result.Add(25f);
			break;
		case EBuildings.gold_treasury:
			result.Add(15f);
			result.Add(30f);
			result.Add(30f);
			result.Add(25f);
			break;
		case EBuildings.shrooms_treasury:
			result.Add(15f);
			result.Add(30f);
			result.Add(30f);
			result.Add(25f);
			break;
		}
		return result;
	}

	public static string[] GetLines(EBuildings bld, bool fromfile)
	{
		string tablePath = GetTablePath(bld);
		string[] array = null;
		if (fromfile)
		{
			array = File.ReadAllLines(tablePath);
		}
		else
		{
			array = BuildingTables.GetLinesData(bld);
		}
		return array;
	}

	public static TableData GetCostData(EBuildings bld)
	{
		TableData tableData = new TableData();
		// Always reads the in-memory lines. A null result is passed back as null, and an empty
		// array gives an empty TableData.
		string[] lines = GetLines(bld, false);
		if (lines == null)
		{
			return null;
		}
		if (lines.Length > 0)
		{
			// Header line, matched to row columns by index in BuildHtmlRow for the percent check.
			List<string> list = new List<string>(lines[0].Split(';'));
			string[] array = lines[1].Split(';');
			tableData.Titles = new List<string>();
			foreach (string text in array)
			{
				if (text.Trim() != string.Empty)
				{
					tableData.Titles.Add(text);
				}
			}
			// Row keys start at 0 for the third input line.
			for (int i = 2; i < lines.Length; i++)
			{
				string[] source = lines[i].Split(';');
				tableData.Table.Add(i - 2, new List<string>(source));
				tableData.HTMLTable.Add(i - 2, BuildHtmlRow(lines[i], list, bld));
			}
		}
		return tableData;
	}

	/// <summary>
	/// Example: "3; 10; 0; 250" gives "3", "10" and "250 [i:i_shroo]", because the last two columns
	/// fold into one price cell.
	/// </summary>
	private static List<string> BuildHtmlRow(string line, List<string> titles, EBuildings bld)
	{
		string[] array = line.Split(';');
		List<string> list = new List<string>();
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i].Trim();
			// For walls, column 2 is merged into column 1 and then skipped: "200" and "5" become
			// "200 + 5%", while a "0" in column 2 leaves "200".
			if (bld == EBuildings.wall && i == 1)
			{
				string text2 = array[i + 1].Trim();
				if (text2 != "0")
				{
					text = text + " + " + text2 + "%";
				}
				list.Add(text);
				i++;
			}
			else
			{
				// Once this branch is reached, one of the five checks always matches, so the loop
				// stops and the last column never gets its own cell.
				if (i == array.Length - 2)
				{
					if (array[i].Trim() == "-")
					{
						list.Add("-");
						break;
					}
					if (array[i].Trim() == "0" && array[i + 1].Trim() == "0")
					{
						list.Add("0");
						break;
					}
					if (array[i].Trim() == "0" && array[i + 1].Trim() != "0")
					{
						list.Add(array[i + 1].Trim() + " [i:i_shroo]");
						break;
					}
					if (array[i].Trim() != "0" && array[i + 1].Trim() == "0")
					{
						list.Add(array[i].Trim() + " [i:i_gold]");
						break;
					}
					if (array[i].Trim() != "0" && array[i + 1].Trim() != "0")
					{
						list.Add(array[i].Trim() + " [i:i_gold] " + array[i + 1].Trim() + " [i:i_shroo]");
						break;
					}
				}
				if (titles[i].ToLower().Contains("percent"))
				{
					text += "%";
				}
				list.Add(text);
			}
		}
		return list;
	}

	private static void LocalizeList(List<string> titleList)
	{
		for (int i = 0; i < titleList.Count; i++)
		{
			titleList[i] = TitleTableManager.GetTitleContent(titleList[i]);
		}
	}

	public static string GetTablePath(EBuildings bld)
	{
		// For example, golden_mine maps to "<cached dir>/golden_mine_costs.txt".
		return ResourcesProc.GetCachedDirectory() + "/" + bld + "_costs.txt";
	}

	/// <summary>
	/// curr_lvl is a zero-based row key, and a value at or past the row count gives null. Keys
	/// 0..n-1 hold the untrimmed raw fields and key n holds the last display cell, e.g. key 4 =
	/// "250 [i:i_shroo]" for a four-field row.
	/// </summary>
	public static Dictionary<int, string> GetTableValues(EBuildings bld, int curr_lvl)
	{
		TableData costData = GetCostData(bld);
		if (costData == null || costData.Table.Count <= curr_lvl)
		{
			return null;
		}
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		List<string> list = costData.Table[curr_lvl];
		for (int i = 0; i < list.Count; i++)
		{
			dictionary.Add(i, list[i]);
			if (i == list.Count - 1)
			{
				List<string> list2 = costData.HTMLTable[curr_lvl];
				dictionary.Add(i + 1, list2[list2.Count - 1]);
			}
		}
		return dictionary;
	}
}
