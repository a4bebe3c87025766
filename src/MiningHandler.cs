using UnityEngine;

public class MiningHandler : MonoBehaviour
{
}
