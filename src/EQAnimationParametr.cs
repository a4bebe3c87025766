/*
 * Declares the AssignDelegate callback type and enums naming combat action types and the transform
 * and enable parameters an animation can drive.
 */
using System;
using UnityEngine;
/// <summary>
/// Receives an object and the WrapAssignDelegate that carried it; the World wrapper routines may
/// pass null for either.
/// </summary>
public delegate void AssignDelegate(UnityEngine.Object assign, WrapAssignDelegate wd);
public enum EActionType : int {
    unknow = 0,
    idle = 1,
    attack = 2,
    critical_attack = 3,
    dodge = 4,
    block = 5,
    hit = 6,
    hurt = 7,
    critical_hit = 8,
    double_hit = 9,
    knockout = 10,
    win = 11,
    lose = 12
}
public enum EAnimationParametr : int {
    positionX = 0,
    positionY = 1,
    positionZ = 2,
    scaleX = 3,
    scaleY = 4,
    scaleZ = 5,
    rotateX = 6,
    rotateY = 7,
    rotateZ = 8,
    enable = 9,
    keyframe = 10
}
