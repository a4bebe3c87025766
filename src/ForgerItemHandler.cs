using UnityEngine;

public class ForgerItemHandler : MonoBehaviour
{
}
