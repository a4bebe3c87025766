// Stands in for the game's server: the hero's own commands (mansion buildings, look, tutorial, skills, items, deletion).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServerStub
{
	public partial class GameServer
	{
		partial void AddHeroCommands()
		{
			own.Add("mansion/buy/", (u, f) => BuyBuilding(u, f["building"] ?? ""));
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
	}
}
