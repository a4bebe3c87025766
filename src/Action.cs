/*
 * Turns one key of a parsed server reply into the action that handles it. Create looks the key up
 * in the table it was given and casts the value to the one type that key's action takes: a table,
 * a list, a string, an int or a bool. It hands over the callback and, for some actions, from_vars
 * or the whole table. Only two cases look past the key: "events" checks which packet sent the
 * request, and "races" checks the value's runtime type. ParseDragonResult is a helper that
 * subclasses share to pass a dragon battle's end to World as a coroutine started by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the actions a server reply is turned into. An action does its work in its constructor,
/// with the value of one reply key and the packet's callback; Create picks the action for a key.
/// </summary>
abstract class Action
{
	/// <summary>
	/// Builds the action for one reply key. table is the dictionary that holds the key (the reply's
	/// vars), or, for a key at the top of a reply, the key's own value. A key no action handles
	/// gives null.
	/// </summary>
	internal static Action Create(string key, Dictionary<string, object> table, EventHandler ev, bool from_vars, Packet packet)
	{
		// A key missing from table makes value the table itself, which is how a top-level key
		// arrives with its own value. For example, for "init" at the top of a reply, table is the
		// init dictionary, which has no "init" entry, so value is that same dictionary.
		object value = table.ContainsKey(key) ? table[key] : table;
		// The casts are not checked: a value of another runtime type throws InvalidCastException
		// instead of giving null. An (int) unboxing needs exactly a boxed int, so a boxed long or
		// double fails as well.
		switch (key)
		{
		case "init":
			// from_vars goes to the action unchanged; only some actions take it.
			return new LoginInitAction((Dictionary<string, object>)value, ev, from_vars);
		case "link":
			Dictionary<string, object> link = (Dictionary<string, object>)value;
			// All four entries of "link" must be present or the indexer throws
			// KeyNotFoundException, and "size" must be a boxed int.
			return new LinkListAction((string)link["lud"], (string)link["base_url"], (ArrayList)link["links"], (int)link["size"], ev);
		case "time":
			return new TimeSetAction((int)value, ev, from_vars);
		case "config":
			return new TableInitAction((Dictionary<string, object>)value, ev);
		case "prices":
			return new PriceInitAction((Dictionary<string, object>)value, ev);
		case "errorID":
			// Like "user_items", "user_item", "opponent", "wheel_of_fortune" and "dragon", this
			// passes the whole table rather than the value, so the action can read the key's
			// neighbours in the same reply.
			return new LoginResponseAction(table, ev);
		case "current_user":
		case "user":
			// Both user keys build the same action from a table.
			return new CharacterLoadAction2((Dictionary<string, object>)value, ev, from_vars);
		case "user_items":
			return new CharacterInfoAction(table, ev, from_vars);
		case "user_item":
			return new UserItemAction(table, ev);
		case "opponent":
			return new OpponentInfoAction(table, ev, from_vars);
		case "userbuildings":
			return new CharacterUpdateAction((Dictionary<string, object>)value, ev);
		case "userbuilding":
			return new CharacterLoadAction((Dictionary<string, object>)value, ev);
		case "build_info":
			return new WorldInfoAction((ArrayList)value, ev);
		case "mansion":
			// This action, like the one for "friendship", gets no callback.
			return new TableFlagAction((Dictionary<string, object>)value, from_vars);
		case "events":
			// The info board asks for the list itself; elsewhere new events are shown.
			if (packet is EventsPacket)
			{
				return new ListEventAction((ArrayList)value, ev);
			}
			// A null packet or a packet of any other type fails the is test and ends here, as
			// "init_events" and "last_events" do.
			return new EventsDistributor((ArrayList)value, ev);
		case "init_events":
		case "last_events":
			return new EventsDistributor((ArrayList)value, ev);
		case "news":
			return new NewsAction((Dictionary<string, object>)value, ev);
		case "reg_notification":
			return new MailConfirmEventAction((Dictionary<string, object>)value, ev);
		case "friendship":
			return new CharacterIdAction((Dictionary<string, object>)value);
		case "resources_url":
			return new UrlAction((string)value, ev);
		case "invite_url":
			return new UrlEventAction((string)value, ev);
		case "name":
			return new NameAction((string)value, ev);
		case "generated_names":
			return new NamesEventAction((ArrayList)value, ev);
		case "user_exists":
			return new UserExistsAction((bool)value, ev);
		case "sent":
			return new BoolAction((bool)value, ev);
		case "minigame_result":
			return new BoolNotifyAction((bool)value, ev);
		case "play_thimbles":
			return new BoolEventAction((bool)value, ev);
		case "exit":
			return new BoolEventAction2((bool)value, ev);
		case "arm":
		case "price":
			// Two keys that both hold an int share IntAction.
			return new IntAction((int)value, ev);
		case "forecast_result":
			return new ChanceAction((int)value, ev);
		case "guild":
			return new FightRecordAction((Dictionary<string, object>)value, ev);
		case "fight_log":
			return new FightResultAction((Dictionary<string, object>)value, ev);
		case "current_quest":
			return new CurrentQuestAction((Dictionary<string, object>)value, ev);
		case "wheel_of_fortune":
			return new WheelPlayTimeAction(table, ev);
		case "wheel_of_fortune_result":
			return new WheelResultAction((Dictionary<string, object>)value, ev);
		case "dragon":
			return new DeferredTableAction(table, ev);
		case "dragon_result":
			return new ApplyTableAction((Dictionary<string, object>)value, ev);
		case "dragon_battle_result":
			return new ApplyNotifyAction((Dictionary<string, object>)value, ev);
		case "dragonuser":
			return new TableRefreshAction((Dictionary<string, object>)value, ev);
		case "dragon_prices":
			return new TableForwardAction((Dictionary<string, object>)value, ev);
		case "facebook_users":
			return new FacebookSyncAction((Dictionary<string, object>)value, ev);
		case "facebook_sync":
			return new FacebookSyncAction2((Dictionary<string, object>)value, ev, from_vars);
		case "send_gift":
			return new NotifyAction((Dictionary<string, object>)value, ev, from_vars);
		case "gifts":
			// The value is passed uncast as object, so whatever type the reply holds reaches
			// DictionaryAction without a cast here.
			return new DictionaryAction(value, ev);
		case "races":
			// Only a list or a table is accepted: anything that is not an ArrayList goes to the
			// table cast and throws unless it is a Dictionary<string, object>.
			if (value is ArrayList)
			{
				return new DispatchAction((ArrayList)value, ev);
			}
			return new DispatchAction((Dictionary<string, object>)value, ev);
		case "alchemy":
			return new HashTableAction((Dictionary<string, object>)value, ev);
		case "alchemy_result":
			return new TableEventAction((Dictionary<string, object>)value, ev);
		case "archer_result":
			return new DictionaryNotifyAction3((Dictionary<string, object>)value, ev);
		case "inf_news":
			return new EventDispatchAction((Dictionary<string, object>)value, ev);
		case "online":
			return new GuardedTableAction((Dictionary<string, object>)value, ev);
		case "rating_by_level":
			return new TableNotifyAction((Dictionary<string, object>)value, ev);
		case "rating_by_money":
			return new TargetedTableAction((Dictionary<string, object>)value, ev);
		case "rating_by_wins":
			return new GuardedDictAction((Dictionary<string, object>)value, ev);
		case "slot_machine":
			return new DictionaryEventAction2((Dictionary<string, object>)value, ev);
		case "slot_machine_result":
			return new DictionaryNotifyAction2((Dictionary<string, object>)value, ev);
		case "slot_machine_mini_game":
			return new DictionaryEventAction((Dictionary<string, object>)value, ev);
		case "user_statistic":
			return new DictionaryNotifyAction((Dictionary<string, object>)value, ev);
		case "chat_messages":
			return new DictionaryCallbackAction((Dictionary<string, object>)value, ev);
		case "old_messages":
			return new StoredEventAction((Dictionary<string, object>)value, ev);
		case "market_v3":
		case "market":
			return new TableEventAction2((Dictionary<string, object>)value, ev);
		case "market_result":
		case "cook_result":
			return new DictionaryEventAction3((Dictionary<string, object>)value, ev);
		case "dragon_rating":
			// Uses the table overload of the same DispatchAction that "races" uses.
			return new DispatchAction((Dictionary<string, object>)value, ev);
		case "player":
		case "referer":
		case "puzzle":
		case "puzzle_swap":
		case "init_thimbles":
		case "start_thimbles":
			return new DictionaryDispatchAction((Dictionary<string, object>)value, ev);
		case "recipes":
			return new ArrayListAction2((ArrayList)value, ev);
		case "friends":
			return new TableListEventAction((ArrayList)value, ev);
		case "user_friends":
			return new ListNotifyAction((ArrayList)value, ev);
		case "friends_events":
			return new ArrayListAction((ArrayList)value, ev);
		case "guild_list":
			return new GuardedListAction((ArrayList)value, ev);
		case "guild_members":
			return new ArrayListTargetAction((ArrayList)value, ev);
		case "guild_requests":
		case "ignore_list":
			return new ListAction((ArrayList)value, ev);
		case "top5":
			return new ListDispatchAction((ArrayList)value, ev);
		case "bartender":
			return new ListEventAction2((ArrayList)value, ev);
		case "merchant":
		case "list_bundles":
			return new ListCallbackAction((ArrayList)value, ev);
		case "quests":
			return new TableListAction((ArrayList)value, ev);
		case "news_list":
		case "feedback":
		case "list":
			return new ArrayListEventAction((ArrayList)value, ev);
		// Keys that other code reads from the same reply get a handler that does nothing.
		case "recipe_total_count":
			return new IdleAction();
		case "user_id":
			return new ReservedAction();
		case "state":
			return new ReadyAction();
		case "opponent_items":
			return new PassiveAction();
		case "is_friend":
			return new NoopAction();
		case "wall_defence":
			return new NullAction();
		case "guard_max_time":
		case "time_left":
			return new EmptyAction();
		case "type":
			return new ParamAction();
		}
		// Also reached by a key that differs from a case only in letter case, since a C# string
		// switch compares ordinally.
		return null;
	}

	/// <summary>
	/// Shows the end of a dragon battle; the reply's "kind" tells a won battle from a lost one.
	/// </summary>
	protected void ParseDragonResult(Dictionary<string, object> tbl)
	{
		// tbl["kind"] must be a boxed int: it is unboxed and then converted to EKind, so a missing
		// key throws KeyNotFoundException and any other type throws InvalidCastException.
		// DragonResult also receives the whole table.
		World.Instance.StartCoroutineByName("DragonResultHandle", new DragonResult(tbl, (EKind)(int)tbl["kind"]));
	}
}
