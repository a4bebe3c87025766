using UnityEngine;

public class ForgeExtraSlotHandler : MonoBehaviour
{
}
