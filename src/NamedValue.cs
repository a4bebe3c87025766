/*
 * A string key with an untyped value; the key starts empty.
 */
using UnityEngine;

class NamedValue
{
    internal string Key = string.Empty;
    internal object Value;
}
