using UnityEngine;

public class DragonHeroLifeMsg : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // Counts down from TimeToLive, which is reset on each enable, and hides the message once
        // the time runs out.
        if (gameObject.active == false) return;
        if (m_Current < 0)
            OnTapMsg();
	    m_Current-=Time.deltaTime;
	}
	float m_Current = 0;
    public float TimeToLive = 5f;
	public bool m_Onlytop5 = true;
    void OnEnable()
    {
        m_Current = 0 + TimeToLive;
    }
    void OnTapMsg()
    {
        this.gameObject.SetActiveRecursively(false);
    }
}
