/*
 * Maps a reward key to a numeric code in two steps: a dictionary turns the key into an index from
 * 0 to 36, and a switch turns that index into the code. Indices 0 to 34 give 1102 plus the index,
 * and 35 and 36, the keys b_016 and b_017, give 2087 and 2088.
 */
using System.Runtime.CompilerServices;


internal class RewardIdLookup
{
	internal static int GetRewardCode(string m_Key)
	{
		string key = m_Key;
		if (key != null)
		{
			// The dictionary is built on the first call with a non-null key and reused on later
			// calls.
			if (RewardIdLookup.codeIndex == null)
			{
				RewardIdLookup.codeIndex = new System.Collections.Generic.Dictionary<string, int>(37)
				{

					{
						"r_001",
						0
					},

					{
						"r_002",
						1
					},

					{
						"r_003",
						2
					},

					{
						"r_004",
						3
					},

					{
						"r_005",
						4
					},

					{
						"r_006",
						5
					},

					{
						"r_007",
						6
					},

					{
						"r_008",
						7
					},

					{
						"r_009",
						8
					},

					{
						"m_001",
						9
					},

					{
						"m_002",
						10
					},

					{
						"m_003",
						11
					},

					{
						"p_001",
						12
					},

					{
						"p_002",
						13
					},

					{
						"p_003",
						14
					},

					{
						"p_004",
						15
					},

					{
						"p_005",
						16
					},

					{
						"p_006",
						17
					},

					{
						"p_007",
						18
					},

					{
						"m_004",
						19
					},

					{
						"m_005",
						20
					},

					{
						"m_006",
						21
					},

					{
						"m_007",
						22
					},

					{
						"m_008",
						23
					},

					{
						"m_009",
						24
					},

					{
						"m_010",
						25
					},

					{
						"m_011",
						26
					},

					{
						"m_012",
						27
					},

					{
						"m_013",
						28
					},

					{
						"m_014",
						29
					},

					{
						"m_015",
						30
					},

					{
						"m_016",
						31
					},

					{
						"m_017",
						32
					},

					{
						"m_018",
						33
					},

					{
						"m_019",
						34
					},

					{
						"b_016",
						35
					},

					{
						"b_017",
						36
					}
				};
			}
			int num;
			// Codes follow table order, not key names: p_001 is index 12 and gives 1114, while
			// m_004 is index 19 and gives 1121.
			if (RewardIdLookup.codeIndex.TryGetValue(key, out num))
			{
				switch (num)
				{
				case 0:
					return 1102;
				case 1:
					return 1103;
				case 2:
					return 1104;
				case 3:
					return 1105;
				case 4:
					return 1106;
				case 5:
					return 1107;
				case 6:
					return 1108;
				case 7:
					return 1109;
				case 8:
					return 1110;
				case 9:
					return 1111;
				case 10:
					return 1112;
				case 11:
					return 1113;
				case 12:
					return 1114;
				case 13:
					return 1115;
				case 14:
					return 1116;
				case 15:
					return 1117;
				case 16:
					return 1118;
				case 17:
					return 1119;
				case 18:
					return 1120;
				case 19:
					return 1121;
				case 20:
					return 1122;
				case 21:
					return 1123;
				case 22:
					return 1124;
				case 23:
					return 1125;
				case 24:
					return 1126;
				case 25:
					return 1127;
				case 26:
					return 1128;
				case 27:
					return 1129;
				case 28:
					return 1130;
				case 29:
					return 1131;
				case 30:
					return 1132;
				case 31:
					return 1133;
				case 32:
					return 1134;
				case 33:
					return 1135;
				case 34:
					return 1136;
				case 35:
					return 2087;
				case 36:
					return 2088;
				}
			}
		}
		// A null key or one missing from the table gives 0.
		return 0;
	}

	private static System.Collections.Generic.Dictionary<string, int> codeIndex;
}
