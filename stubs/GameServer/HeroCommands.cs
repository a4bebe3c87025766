// Stands in for the game's server: the hero's own commands (mansion buildings, look, tutorial, skills, items, deletion).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServerStub
{
	public partial class Account
	{
		public bool Deleted;
	}

	public partial class GameServer
	{
		partial void AddHeroCommands()
		{
			own.Add("mansion/buy/", (u, f) => BuyBuilding(u, f["building"] ?? ""));
			// After a level up the client reloads its buildings.
			own.Add("mansion/index/", (u, f) => Top("userbuildings", u.ToBuildings()));
			own.Add("player/update_skill/", (u, f) => UpdateSkills(u, f["skills"] ?? "[]"));
			own.Add("player/set_tutorial_step/", (u, f) => SetTutorialStep(u, f["step"]));
			own.Add("player/end_tutorial/", (u, f) => { u.InTutorial = false; return SetTutorialStep(u, f["step"]); });
			own.Add("player/delete/", (u, f) => DeletePlayer(u));
			State.Prices["change_skin_price"] = Top("price", Top("money2", State.ChangeSkinPrice));
		}

		/// <summary>
		/// Raises the building a level for the price of its current level's row (money1, money2) in
		/// the config's tables.
		/// </summary>
		Dictionary<string, object> BuyBuilding(Account user, string building)
		{
			if (!user.Buildings.ContainsKey(building) || user.Buildings[building] >= ServerState.MaxBuildingLevel(building))
				return Error(ErrorCode.SHOP_THING_MAX_LEVEL_REACHED);
			int[] cost = ServerState.BuildingCost(user.Buildings[building]);
			if (user.Gold < cost[0])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1);
			if (user.Shrooms < cost[1])
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY2);
			user.Gold -= cost[0];
			user.Shrooms -= cost[1];
			int level = ++user.Buildings[building];
			Dictionary<string, object> bought = new Dictionary<string, object> { { "key", building }, { "level", level } };
			if (building.EndsWith("_treasury"))
				bought["active_till"] = user.BuildingTill[building] = ServerState.Now + 7 * 86400;
			// With current_user in "vars" the client reads no other key there: both go on top.
			return new Dictionary<string, object> { { "current_user", UserTable(user) }, { "userbuilding", bought } };
		}

		static readonly string[] SkillNames = { "attack", "defence", "agility", "health", "luck" };
		static readonly double[] SkillGrowth = { 2.6, 2.35, 2.3, 2.45, 2.5 };

		/// <summary>
		/// Gold for raising a skill to level: 1 below level 7, then (level - 5) to the skill's growth.
		/// </summary>
		static int SkillCost(int skill, int level)
		{
			return level < 7 ? 1 : (int)Math.Floor(Math.Pow(level - 5, SkillGrowth[skill]));
		}

		/// <summary>
		/// Raises the posted [{"attack":n},...] skills, each level for its gold; refused whole when the gold does not reach.
		/// </summary>
		Dictionary<string, object> UpdateSkills(Account user, string json)
		{
			int[] skills = (int[])user.Skills.Clone();
			int cost = 0;
			foreach (System.Text.Json.JsonElement entry in System.Text.Json.JsonDocument.Parse(json).RootElement.EnumerateArray())
				foreach (System.Text.Json.JsonProperty p in entry.EnumerateObject())
				{
					int skill = Array.IndexOf(SkillNames, p.Name);
					if (skill < 0)
						return Error(ErrorCode.WRONG_SKILL_NAME);
					for (int i = 0; i < p.Value.GetInt32(); i++)
						cost += SkillCost(skill, ++skills[skill]);
				}
			if (user.Gold < cost)
				return Error(ErrorCode.GLOBAL_NOT_ENOUGH_MONEY1);
			user.Gold -= cost;
			user.Skills = skills;
			return Vars("current_user", UserTable(user));
		}

		Dictionary<string, object> SetTutorialStep(Account user, string step)
		{
			uint value;
			if (uint.TryParse(step, out value))
				user.TutorialStep = value.ToString();
			return Vars("current_user", UserTable(user));
		}

		/// <summary>
		/// Wipes the account (it stays listed, as ids count the list) and its sessions; "exit" tells the client it is gone.
		/// </summary>
		Dictionary<string, object> DeletePlayer(Account user)
		{
			user.Mail = user.Password = user.GuestKey = user.Token = user.Name = "";
			user.Deleted = true;
			foreach (string token in State.Sessions.Where(s => s.Value == user.Id).Select(s => s.Key).ToList())
				State.Sessions.Remove(token);
			return Vars("exit", true);
		}
	}
}
