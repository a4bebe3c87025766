/*
 * Task list screen: Start hides a row template, then clones it into a grid once for each
 * "name=value" entry of localized text 1830, and starts a looping idle sprite animation. The
 * animation is built only after its clip's atlas is available, either at once or through the
 * clip's Loaded callback.
 */
using GUIJalrizo;
using UnityEngine;

public class TasksHandler : BaseScreenHandler
{
	public Transform itemBlank;

	public UIGrid tasksGrid;

	private SpriteAnimationClip m_animationClip;

	private AnimationsGUI m_AnimationsGUI;

	protected override void Start()
	{
		base.Start();
		SetupAnimations();
		itemBlank.transform.parent = base.transform;
		// The hidden template stays outside the grid, and clones of it start inactive until they
		// are activated below.
		itemBlank.gameObject.SetActiveRecursively(false);
		string text = Locale.GetText(1830);
		string[] array = text.Split(';');
		foreach (string entry in array)
		{
			// Blank entries and entries without exactly one "=" are skipped; "Build=40", for
			// example, shows "Build" and "40%".
			if (string.IsNullOrEmpty(entry.Trim()))
			{
				continue;
			}
			string[] parts = entry.Split('=');
			if (parts.Length != 2)
			{
				continue;
			}
			GameObject item = (GameObject)Object.Instantiate(itemBlank.gameObject);
			item.transform.parent = tasksGrid.transform;
			item.transform.localScale = Vector3.one;
			// Activation must come before the label lookup, because GetComponentsInChildren skips
			// inactive components by default.
			item.SetActiveRecursively(true);
			UILabel[] componentsInChildren = item.GetComponentsInChildren<UILabel>();
			// A clone without exactly two labels is destroyed. Otherwise the name goes to the
			// first label when it is called "1labeltask" (in any case), and to the second label if
			// not.
			if (componentsInChildren.Length != 2)
			{
				Object.Destroy(item);
			}
			else if (componentsInChildren[0].name.ToLower() == "1labeltask")
			{
				componentsInChildren[0].text = parts[0];
				componentsInChildren[1].text = parts[1] + "%";
			}
			else
			{
				componentsInChildren[1].text = parts[0];
				componentsInChildren[0].text = parts[1] + "%";
			}
		}
		// Set after all rows exist so the grid lays them out together.
		tasksGrid.repositionNow = true;
	}

	private void OnAssistClick()
	{
		World.GoToScreenWithData(EScreenID.shrooms, new ScreenState());
	}

	private void OnFeedbackClick()
	{
		ChatHandler.currWndID = 2;
		World.GoToScreenWithData(EScreenID.chat, new ScreenState());
	}

	private void SetupAnimations()
	{
		m_AnimationsGUI = new AnimationsGUI(base.transform);
		m_AnimationsGUI.Rect = new Rect(0f, 0f, 100f, 100f);
		m_animationClip = SpriteAnimationUtility.LoadClipFromFile("tasks_clip");
		if (m_animationClip == null)
		{
			return;
		}
		if (m_animationClip.atlas == null)
		{
			m_animationClip.Loaded = loadedClip;
		}
		else
		{
			loadedClip(null, null);
		}
	}

	private void loadedClip(object sender, System.EventArgs e)
	{
		SpriteAnimationScenario spriteAnimationScenario = new SpriteAnimationScenario(m_animationClip);
		SpriteAnimationScenarioStep step = spriteAnimationScenario.AddStep("idle", "idle", ESpriteAnimationScenarioAction.Loop);
		spriteAnimationScenario.CurrentStep = step;
		m_animationClip.scenario = spriteAnimationScenario;
		m_AnimationsGUI.Visible = true;
		m_AnimationsGUI.SpriteClip = m_animationClip;
		m_AnimationsGUI.Init(base.transform, start);
	}

	private void start(object sender, System.EventArgs e)
	{
		m_AnimationsGUI.Start(0);
	}

	private void OnDestroy()
	{
		if (m_AnimationsGUI != null)
		{
			m_AnimationsGUI.Delete();
		}
		// Resets the 2D camera and then calls ClearCache when the screen is torn down.
		Camera.mainCamera.SendMessage("ResetCamera2D");
		SpriteAnimationUtility.ClearCache();
	}
}
