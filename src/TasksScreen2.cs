/*
 * Shows the tasks screen by loading Test/LoadScreen and parenting it under World's UI anchor;
 * OnTestClick only logs when debug logging is on.
 */
using System;
using UnityEngine;

internal class TasksScreen2 : ScreenBase
{
	internal override EScreenID ScreenID
	{
		get
		{
			return EScreenID.tasks;
		}
	}

	internal override int GetStartStepTutorial(int step)
	{
		return -1;
	}

	internal override void Init(object state)
	{
		// A repeated Init keeps the existing object instead of creating another.
		if (this.m_ScreenGameObject == null)
		{
			this.m_ScreenGameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Test/LoadScreen"));
			this.m_ScreenGameObject.transform.parent = World.Instance.m_UIAnchor.transform;
		}
	}

	public void OnTestClick(object sender, EventArgs e)
	{
		if (World.UseDebugLog)
		{
			Debug.LogError(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>.  OnTestClick");
		}
	}
}
