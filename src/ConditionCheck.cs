/*
 * Parameterless predicate delegate that reports whether some condition currently holds.
 */
using UnityEngine;
internal delegate bool ConditionCheck();
