using UnityEngine;

/// <summary>
/// An unset ReportKind is zero, so it reads as invalid.
/// </summary>
internal enum ReportKind : int {
    invalid = 0,
    battle = 1,
    war_status = 2,
    items = 3
}
