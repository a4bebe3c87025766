/*
 * Declares a callback type that takes one ERace value and returns nothing.
 */
using System;
using UnityEngine;

internal delegate void RaceCallback(ERace rc);
