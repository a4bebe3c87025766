/*
 * Callback given an object and a flag telling whether it came from vars.
 */
using UnityEngine;
internal delegate void ObjectVarsCallback(object o, bool from_vars);
