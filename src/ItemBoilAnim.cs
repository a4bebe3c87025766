/*
 * Sinks the object 400 units down its local y and turns it to a random z angle from -90 to 89
 * degrees, both over one second.
 */
using UnityEngine;

public class ItemBoilAnim : MonoBehaviour
{
	internal void PlayBoilAnimation()
	{
		Vector3 localPosition = base.transform.localPosition;
		localPosition.y -= 400f;
		TweenPosition.Begin(base.gameObject, 1f, localPosition);
		Quaternion localRotation = base.transform.localRotation;
		localRotation.eulerAngles = new Vector3(0f, 0f, (float)UnityEngine.Random.Range(-90, 90));
		TweenRotation.Begin(base.gameObject, 1f, localRotation);
	}
}
