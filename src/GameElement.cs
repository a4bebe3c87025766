/*
 * Stores the element at array[x, y], records the coordinates and moves it to local y = y * 50 (row
 * 3 gives 150) with x and z kept, tweening over 0.3 s when the position changes; the tween's
 * finish callback, OnEndTweenPosition, does nothing.
 */
using UnityEngine;

public class GameElement : MonoBehaviour
{
	public int			_x;
	public int			_y;
	public Vector2		position;
	public string		newName;
	public Vector3		newPosition;
	public Transform	newTransform;
	
	public bool			isChecked	= false;
	public string		elementName;
	public void setPosition(int x, int y, ref GameElement[,] array)
	{
		array[x, y]	= this;
		_x			= x;
		_y			= y;
		
		Vector3 position		= transform.localPosition;
		position.y			= y * 50;
		
		if (transform.localPosition != position)
		{
			TweenPosition pos			= TweenPosition.Begin(gameObject, 0.3f, position);
			pos.style					= UITweener.Style.Once;
			pos.eventReceiver			= gameObject;
			pos.callWhenFinished		= "OnEndTweenPosition";
		}
		else
			transform.localPosition		= position;
	}
	
	private void OnEndTweenPosition(TweenPosition sender)
	{
	}
}
