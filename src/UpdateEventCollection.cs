/*
 * Delegates that take a gender, an int by ref and return bool, or an int array.
 */
using UnityEngine;
internal delegate void GenderCallback(EGender gg);
internal delegate bool TryValueHandler(ref int val);
internal delegate void ArrayCallback(int[] vl);
