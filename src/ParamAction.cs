/*
 * Action subtype that keeps a private dictionary of named object parameters.
 */
using System;
using UnityEngine;
internal class ParamAction : Action {
    private System.Collections.Generic.Dictionary<string, object> parameters;
}
