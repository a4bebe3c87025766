/*
 * Callback that receives a skill identifier together with its integer value.
 */
using UnityEngine;
internal delegate void SkillValueCallback(SkillID id, int val);
