/*
 * MonoBehaviour that has only an empty parameterless constructor.
 */
using UnityEngine;

public class HolidayHandler : MonoBehaviour
{
	public HolidayHandler()
	{
	}
}
