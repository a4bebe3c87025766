/*
 * Progress callback receiving the current value and the maximum it counts toward.
 */
using UnityEngine;
internal delegate void ProgressCallback(int vl, int max);
