/*
 * Reads a building's table file, with columns split on ';', into display rows. The first line
 * holds column names, and each later line becomes a row keyed from 0. A currency-named column is
 * merged with the next column into one cell carrying icon tags.
 */
using System;
using System.Collections.Generic;
using System.IO;

class TableLoader
{
    public TableManager.TableData m_Tdata = new TableManager.TableData();
    public List<string> m_Names = new List<string>();

    internal static TableLoader LoadTable(EBuildings bld)
    {
        TableLoader loader = new TableLoader();
        string path = TableManager.GetTablePath(bld);
        string[] lines = File.ReadAllLines(path);
        if (lines.Length > 0)
        {
            string[] names = lines[0].Split(new char[] { ';' });
            for (int i = 0; i < names.Length; i++)
            {
                loader.m_Names.Add(names[i]);
            }

            for (int row = 1; row < lines.Length; row++)
            {
                loader.m_Tdata.Table.Add(row - 1, new List<string>());
                string[] cells = lines[row].Split(new char[] { ';' });
                for (int col = 0; col < cells.Length; col++)
                {
                    // Titles are taken on the first data row only, and a column skipped by the
                    // merge gets none, so titles line up with cells.
                    if (row == 1)
                    {
                        string title = loader.m_Names[col];
                        loader.m_Tdata.Titles.Add(TitleTableManager.GetTitleContent(title));
                    }

                    object currency = null;
                    // IsDefined needs the exact enum name although Parse ignores case, so a name
                    // that differs only in case stays a plain column.
                    if (Enum.IsDefined(typeof(Ecurrency), loader.m_Names[col]))
                    {
                        currency = Enum.Parse(typeof(Ecurrency), loader.m_Names[col], true);
                    }

                    if (currency != null)
                    {
                        string text = loader.FormatCurrency((Ecurrency)currency, cells[col]);
                        // Takes the next column too, reusing the first currency if its name isn't
                        // one; names level;gold;shrooms with row 3;100;0 give cells 3 and "100
                        // [i:i_gold] ".
                        col++;
                        if (Enum.IsDefined(typeof(Ecurrency), loader.m_Names[col]))
                        {
                            currency = Enum.Parse(typeof(Ecurrency), loader.m_Names[col], true);
                        }
                        text += loader.FormatCurrency((Ecurrency)currency, cells[col]);
                        loader.m_Tdata.Table[row - 1].Add(text);
                    }
                    else
                    {
                        loader.m_Tdata.Table[row - 1].Add(cells[col]);
                    }
                }
            }
        }
        return loader;
    }

    private string FormatCurrency(Ecurrency curr, string text)
    {
        // Zero amounts vanish, so a pair of zeros gives an empty cell.
        if (text == "0")
        {
            return string.Empty;
        }

        switch (curr)
        {
            case Ecurrency.gold:
                return text + " [i:i_gold] ";
            case Ecurrency.shrooms:
                return text + " [i:i_shroo] ";
            default:
                return text;
        }
    }
}
