/*
 * Holds the widgets of one rating row, which both rating handlers fill in after cloning a row
 * template.
 */
using UnityEngine;

public class DragonRatingItemHandler : MonoBehaviour
{
	[SerializeField] public UILabel m_Num;
	[SerializeField] public UILabel m_UserName;
    [SerializeField] public UILabel m_Damage;
    [SerializeField] public UILabel m_Reward;
    [SerializeField] public UITexture m_Item;

	[SerializeField] public UISlicedSprite m_SP1,m_SP2,m_SP3,m_SP4;

	void Start()
	{
	}

	void Update()
	{

	}
}
