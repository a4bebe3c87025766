/*
 * Takes a table and a flag but does nothing with either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


internal class TableFlagAction : Action
{
	internal TableFlagAction(Dictionary<string, object> ht_table, bool from_vars)
	{
	}
}
