/*
 * Once per second, asks the selected slot's object for timer data and copies its value, maximum
 * and text into the progress bar on this object.
 */
using UnityEngine;

class ProgressTimeUpdate : MonoBehaviour
{
    UIProgressBarColored progress;
	
	const float go_in_sec = 1.0f;
	
	float last_call = 0;
	
	ProgressInfo m_data;
	
	public ProgressTimeUpdate()
	{
		m_data = new ProgressInfo();
	}
	
	/// <summary>
	/// Without a progress bar the component does nothing, since Update checks for it.
	/// </summary>
	void Start()
	{
     	progress = gameObject.GetComponent<UIProgressBarColored>();
		if(progress != null)
        {
            progress._labelStyle = UIProgressBarColored.ELabelStyle.CustomText;
        }		   
	}

	void Update()
	{
		if(progress != null)
		{
	    	last_call = last_call + Time.deltaTime;
			if (last_call >= go_in_sec)
			{
				// The timer is reset to zero instead of reduced by one second, so leftover time is
				// dropped.
				last_call = 0;
				
				TryUpdate();
			}	
		}
	}
	
	void TryUpdate()
	{
		if (SlotHandler.selectedSlot != null && SlotHandler.selectedSlot.gameObject != null)
		{	
			SlotHandler.selectedSlot.gameObject.SendMessage("GetMarketTimerData", m_data);
			
			progress.Value = m_data.curr_value;
		    progress.MaxValue =  m_data.max_value;
		    progress.SetCustomText( m_data.text);
		}
	}	
}
