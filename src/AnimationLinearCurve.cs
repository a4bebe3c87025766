/*
 * Interpolates linearly between a start and an end (time, value) pair, with wrap modes applied to
 * time. The constructor precomputes length and its inverse. A zero or negative length makes
 * Evaluate always return startValue.
 */
using UnityEngine;

public class AnimationLinearCurve
{
	
	public float endTime;
	
	public float endValue;
	
	private float m_InvDeltaTime;
	
    private bool m_IsLengthValid;
	
    public float startTime;
	
	public float startValue;
	
	private float m_Length;
	
	public WrapMode wrapMode = WrapMode.Once;

    public AnimationLinearCurve(float startTime, float startValue, float endTime, float endValue)
    {
        this.m_IsLengthValid = true;
        this.startTime = startTime;
        this.startValue = startValue;
        this.endTime = endTime;
        this.endValue = endValue;
        this.m_Length = endTime - startTime;
        this.m_IsLengthValid = (m_Length > 0f);
        if (m_IsLengthValid)
        {
            this.m_InvDeltaTime = 1f / m_Length;
        }
    }

    public float Evaluate(float time)
    {
        if (!m_IsLengthValid)
        {
            return Mathf.Lerp(startValue, endValue, 0f);
        }
        float lerp = 0f;
        time -= startTime;
		
        if (this.wrapMode == WrapMode.Loop)
		{
			// Adding m_Length keeps negative times positive; e.g. start 0, length 2, time 5 gives
			// (2+1)·0.5 = 1.5, then %1 = 0.5.
			lerp = (m_Length + time % m_Length) * m_InvDeltaTime;
            lerp %= 1f;
        }
        else if (this.wrapMode == WrapMode.PingPong)
		{
			// Time runs forward and back over twice the length; e.g. length 2, time 3 gives 1.5,
			// folded to 0.5.
			float num = Mathf.Abs(time) % (m_Length * 2f) * m_InvDeltaTime;
            lerp =  num >= 1f ? 2f - num : num;
        }
        else if ((this.wrapMode == WrapMode.ClampForever))
        {
            lerp = Mathf.Clamp01(time * m_InvDeltaTime);
        }
        else if ((this.wrapMode == WrapMode.Default || this.wrapMode == WrapMode.Once || this.wrapMode == WrapMode.Once))
        {
            // Left unclamped here, but Mathf.Lerp clamps its factor, so values still hold at the
            // ends.
            lerp = time * m_InvDeltaTime;
        }
		
		
        return Mathf.Lerp(startValue, endValue, lerp);
    }
}
