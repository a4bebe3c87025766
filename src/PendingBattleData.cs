/*
 * Groups the parts of one pending battle: parameters, character, request packet, ready flag,
 * callback state and battle log.
 */
using System.Collections.Generic;
using UnityEngine;

class PendingBattleData
{
	internal Dictionary<string, object> parameters;

	internal CharacterInfo character;

	internal Packet requestPacket;

	internal bool isReady;

	internal CallbackWrap state;

	internal BattleLog battleLog;

	public PendingBattleData()
	{
	}
}
