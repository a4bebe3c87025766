using System.Collections.Generic;

/// <summary>
/// Base of the building cost tables the server sends as text: one line per level, the values
/// separated by ';' in the column order each table sets in m_HeaderOrder, gold and shrooms prices
/// last.
/// </summary>
abstract class ServerTbl
{
	/// <summary>
	/// Column key -> its index, the locale id of its title (0 for none) and its currency.
	/// </summary>
	protected Dictionary<string, LocalizedCurrency> m_HeaderOrder = new Dictionary<string, LocalizedCurrency>();

	string[] m_Lines;

	int m_MaxLvl;

	internal abstract Dictionary<int, Dictionary<string, string>> Init(string data);

	/// <summary>
	/// The table for one building; buildings without a cost table give null.
	/// </summary>
	internal static ServerTbl Create(EBuildings bld)
	{
		switch (bld)
		{
		case EBuildings.tower:
			return new InventorySlotsTable();
		case EBuildings.wall:
			return new DefencePercentTable();
		case EBuildings.road:
			return new OpponentWallTable();
		case EBuildings.landscape:
			return new RoadDisableTable();
		case EBuildings.golden_mine:
			return new MoneyPerHourTable();
		case EBuildings.stable:
			return new QuestAccelerationTable();
		case EBuildings.gold_treasury:
			return new SavingsTimerTable();
		case EBuildings.shrooms_treasury:
			return new SavingsBonusTable();
		case EBuildings.guild_wall:
			return new DefenceTable();
		case EBuildings.guild_hq:
			return new PointsTable();
		case EBuildings.guild_barrack:
			return new UnitsTable();
		}
		return null;
	}

	/// <summary>
	/// Reads one row per level, keyed by its "level" column. The lines kept for GetLinesData are
	/// the column keys, the column titles, then the rows as sent.
	/// </summary>
	protected Dictionary<int, Dictionary<string, string>> InitData(string data)
	{
		string[] keys = new string[m_HeaderOrder.Count];
		string[] titles = new string[m_HeaderOrder.Count];
		foreach (KeyValuePair<string, LocalizedCurrency> column in m_HeaderOrder)
		{
			keys[column.Value.index] = column.Key;
			titles[column.Value.index] = (column.Value.locale == 0) ? string.Empty : Locale.GetText(column.Value.locale);
		}

		List<string> lines = new List<string>();
		lines.Add(string.Join(";", keys));
		lines.Add(string.Join(";", titles));
		Dictionary<int, Dictionary<string, string>> levels = new Dictionary<int, Dictionary<string, string>>();
		m_MaxLvl = 0;
		foreach (string row in data.Split('\n'))
		{
			string line = row.Trim();
			if (line == string.Empty)
			{
				continue;
			}

			string[] values = line.Split(';');
			Dictionary<string, string> level = new Dictionary<string, string>();
			for (int i = 0; i < keys.Length; i++)
			{
				level[keys[i]] = values[i].Trim();
			}

			int lvl = int.Parse(level["level"]);
			levels[lvl] = level;
			if (lvl > m_MaxLvl)
			{
				m_MaxLvl = lvl;
			}
			lines.Add(line);
		}

		m_Lines = lines.ToArray();
		return levels;
	}

	internal string[] GetLinesData()
	{
		return m_Lines;
	}

	internal int GetMaxLvl()
	{
		return m_MaxLvl;
	}
}
