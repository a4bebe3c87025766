/*
 * Handler given the sender and the pressed button; returns a bool.
 */
using UnityEngine;
internal delegate bool ButtonResultHandler(object sender, EButton result);
