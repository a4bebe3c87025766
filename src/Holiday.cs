/*
 * Serializable holiday entry: a name, start and finish dates with their text forms, flags, and a
 * screen handler.
 */
using System;
using UnityEngine;

[Serializable]
public class Holiday
{
	public string Name;
	public DateTime DateStart;
	public DateTime DateFinish;
	public bool autoStart;
	[SerializeField]
	public HolidayScreenHandler holidayHandler;
	
	public string DateStartStr = "dd.mm.yyyy";
	public string DateFinishStr = "dd.mm.yyyy";
	public bool UseDate = true;
	public bool isEnable;
}
