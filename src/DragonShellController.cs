/*
 * Pulses the shell. SwitchOn fades the shell texture to white, scales the object to 1.1 over 1 s
 * and plays an effect. OnTweenValueDone then scales to 1.1 again, and OnShellScaleDone scales back
 * to 1 before setting the shell alpha from the shell count on its next call.
 */
using UnityEngine;


internal class DragonShellController : MonoBehaviour
{
	[SerializeField] private Transform m_ShellObj;
	private DragonShellController.ShellScaleState vh;

    /// <summary>
    /// Seven shells fill it: a count of 3 gives about 0.43, and 10 or more gives 1.
    /// </summary>
    internal static float ShellFillRatio(float curr_count)
    {
        return Mathf.Clamp(curr_count / 7f, 0f, 1f);
    }

    private void OnTweenValueDone()
	{
		vh = DragonShellController.ShellScaleState.scale_begin;
		TweenScale component1 = TweenScale.Begin(base.gameObject, 0.15f, Vector3.one * 1.1f);
	}

    private void OnShellScaleDone()
    {
		// scale_end is checked first, so the call that switches to scale_end does not yet set the
		// alpha.
		if (vh == DragonShellController.ShellScaleState.scale_end)
			m_ShellObj.GetComponent<UITexture>().alpha = ShellFillRatio(World.GetCharacter().ResourceStore.CountShell);
		if (vh == DragonShellController.ShellScaleState.scale_begin)
		{
			vh = DragonShellController.ShellScaleState.scale_end;
			TweenScale component2 = TweenScale.Begin(base.gameObject, 0.1f, Vector3.one);
		}
	}

    internal void SwitchOn()
	{
		vh = DragonShellController.ShellScaleState.scale_begin;		
		TweenColor component1 = TweenColor.Begin(m_ShellObj.gameObject, 1f, Color.white);
		TweenScale component2 = TweenScale.Begin(base.gameObject, 1f, Vector3.one * 1.1f);
		World.PlayFx("mg_dragon_shield");
	}

	private enum ShellScaleState
	{
		scale_begin,
		scale_end,
	}
}
