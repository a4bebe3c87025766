using System;
using System.Collections.Generic;
using UnityEngine;

internal class AttackResultParser
{
}
