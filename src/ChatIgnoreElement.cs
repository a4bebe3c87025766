/*
 * Ignore-list row that passes itself to its list handler when delete is clicked.
 */
using UnityEngine;

public class ChatIgnoreElement : MonoBehaviour
{
	public ChatIgnoreListHandler chatIgnoreListHandler;

	public UILabel labelName;
	public int UserId;
	
	void OnDeleteClick()
	{
		chatIgnoreListHandler.OnOnlineElementClick(this);
	}

}
