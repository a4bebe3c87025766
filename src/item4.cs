using UnityEngine;

class EmptyAction : Action
{
    internal EmptyAction()
    {
    }
}

class BuildingSlot
{
    /// <summary>
    /// Index starts at -1, not 0, so a new slot never matches index 0.
    /// </summary>
    internal int Index = -1;
    internal EBuildings Building;
}

class ParamAction2 : Action
{
    internal ParamAction2(string[] arr)
    {
    }
}

class NamedValue
{
    internal string Key = string.Empty;
    internal object Value;
}

class ArrayParamAction : Action
{
    internal ArrayParamAction(string[] arr)
    {
    }
}

class ListParamAction : Action
{
    internal ListParamAction(string[] arr)
    {
    }
}
