/*
 * Groups one mesh's filter, renderer and collider with its owning Piece and a handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class MeshPart
{
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public MeshCollider meshCollider;
    public Piece owner;
    public System.EventHandler evnt;
}
