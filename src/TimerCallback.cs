/*
 * Callback that is told which ETimer value it concerns.
 */
using UnityEngine;
internal delegate void TimerCallback(ETimer tm);
