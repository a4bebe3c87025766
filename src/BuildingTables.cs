/// <summary>
/// Keeps static per-building tables filled from server data. Each constructor walks a range of
/// EBuildings values and passes every key present to LoadTable. LoadTable parses a string entry
/// with ServerTbl into level rows, cost lines and a max level, or reads "min_level" from a map
/// entry. The guild constructor covers values 25 to 27, the other covers 12 to 20, and the treasury
/// map's shrooms and gold sub-entries load as values 20 and 19. All instances share the same
/// dictionaries, and the getters give null or 0 for a building never loaded.
/// </summary>
class BuildingTables
{
    private static System.Collections.Generic.Dictionary<EBuildings, int> maxLvls;
    private static System.Collections.Generic.Dictionary<EBuildings, int> minLvls;
    private static System.Collections.Generic.Dictionary<EBuildings, string[]> linesOfCost;
    /// <summary>
    /// For each building, the level rows keyed by level number, each row a map of column name to
    /// text, as ServerTbl.Init returns them.
    /// </summary>
    private static System.Collections.Generic.Dictionary<EBuildings, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>>> linesTable;
    internal BuildingTables(System.Collections.Generic.Dictionary<string, object> tbls, bool isGuilds)
    {
        string key = string.Empty;

        for (int j = 25; j <= 27; j++)
        {
            key = ((EBuildings)j).ToString();

            if (tbls.ContainsKey(key))
            {
                this.LoadTable(j, tbls, key);
                continue;
            }

            if (!tbls.ContainsKey(key))
            {
                continue;
            }

            System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)tbls[key];

            if (hashtable.ContainsKey("min_level"))
            {
                minLvls[(EBuildings)j] = (int)hashtable["min_level"];
            }
        }
    }
    internal BuildingTables(System.Collections.Generic.Dictionary<string, object> tbls)
    {
        string key = string.Empty;

        for (int i = 12; i < 21; i++)
        {
            key = ((EBuildings)i).ToString();

            // The gold and shrooms treasuries are skipped as top-level keys; they are read only
            // from inside the treasury entry.
            if (key == EBuildings.gold_treasury.ToString())
            {
                continue;
            }

            if (key == EBuildings.shrooms_treasury.ToString())
            {
                continue;
            }

            if (tbls.ContainsKey(key))
            {
                // The treasury entry is a map whose shrooms and gold sub-entries are loaded from
                // that map; the treasury itself gets no table.
                if (key == EBuildings.treasury.ToString())
                {
                    System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)tbls[key];
                    if (hashtable.ContainsKey(EBuildings.shrooms_treasury.ToString()))
                    {
                        // i is the loop counter, so it is saved and restored around the load: left
                        // at 20, the loop would step to 21 and end.
                        int temp_i = i;
                        i = 20;
                        key = ((EBuildings)i).ToString();
                        this.LoadTable(i, hashtable, key);
                        i = temp_i;
                        key = ((EBuildings)i).ToString();
                    }
                    if (hashtable.ContainsKey(EBuildings.gold_treasury.ToString()))
                    {
                        int temp_i = i;
                        i = 19;
                        key = ((EBuildings)i).ToString();
                        this.LoadTable(i, hashtable, key);
                        i = temp_i;
                        key = ((EBuildings)i).ToString();
                    }
                }
                else
                {
                    this.LoadTable(i, tbls, key);
                }
                continue;
            }

            if (!tbls.ContainsKey(key))
            {
                continue;
            }

            System.Collections.Generic.Dictionary<string, object> hash_table = (System.Collections.Generic.Dictionary<string, object>)tbls[key];

            if (hash_table.ContainsKey("min_level"))
            {
                minLvls[(EBuildings)i] = (int)hash_table["min_level"];
            }
        }
    }
    /// <summary>
    /// Runs once before first use, so every constructor call adds to the same dictionaries instead
    /// of starting fresh.
    /// </summary>
    static BuildingTables()
    {
        maxLvls = new System.Collections.Generic.Dictionary<EBuildings, int>();
        minLvls = new System.Collections.Generic.Dictionary<EBuildings, int>();
        linesOfCost = new System.Collections.Generic.Dictionary<EBuildings, string[]>();
        linesTable = new System.Collections.Generic.Dictionary<EBuildings, System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>>>();
    }
    /// <summary>
    /// A building that is loaded but has no row for lvl makes the dictionary lookup throw; null
    /// comes only for a building never loaded.
    /// </summary>
    internal static System.Collections.Generic.Dictionary<string, string> GetLevelData(EBuildings bld, int lvl)
    {
        if (linesTable.ContainsKey(bld))
        {
            return linesTable[bld][lvl];
        }
        return null;
    }
    internal static string[] GetLinesData(EBuildings bld)
    {
        if (linesOfCost.ContainsKey(bld))
        {
            return linesOfCost[bld];
        }

        return null;
    }
    /// <summary>
    /// Both level getters give 0 for an unknown building, the same as a real 0.
    /// </summary>
    internal static int GetMinLevel(EBuildings bld)
    {
        if (minLvls.ContainsKey(bld))
        {
            return minLvls[bld];
        }

        return 0;
    }
    internal static int GetMaxLevel(EBuildings bld)
    {
        if (maxLvls.ContainsKey(bld))
        {
            return maxLvls[bld];
        }

        return 0;
    }
    private void LoadTable(int idx, System.Collections.Generic.Dictionary<string, object> tbls, string key)
    {
        ServerTbl serv_tbl = ServerTbl.Create((EBuildings)idx);
        // A string entry is a whole table. Any other entry is cast to a map, and its "min_level"
        // is unboxed straight to int, so a boxed long there throws.
        if (tbls[key].GetType() == typeof(string))
        {
            linesTable[(EBuildings)idx] = serv_tbl.Init((string)tbls[key]);

            // Cost lines are kept from the first load of a building; later loads leave them.
            if (!linesOfCost.ContainsKey((EBuildings)idx))
            {
                linesOfCost.Add((EBuildings)idx, serv_tbl.GetLinesData());
            }

            // The max level, unlike the cost lines, follows the latest load.
            if (!maxLvls.ContainsKey((EBuildings)idx))
            {
                maxLvls.Add((EBuildings)idx, serv_tbl.GetMaxLvl());
            }
            else
            {
                maxLvls[(EBuildings)idx] = serv_tbl.GetMaxLvl();
            }
        }
        else
        {
            System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)tbls[key];
            if (hashtable.ContainsKey("min_level"))
            {
                minLvls[(EBuildings)idx] = (int)hashtable["min_level"];
            }
        }
    }
}
