/*
 * Delegate for callbacks that receive a single name string.
 */
using System;
using UnityEngine;

internal delegate void NameCallback(string name);
