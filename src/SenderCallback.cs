/*
 * Callback that receives only the sender object and returns nothing.
 */
using UnityEngine;
internal delegate void SenderCallback(object sender);
