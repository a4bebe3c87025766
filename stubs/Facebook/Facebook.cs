// Stand-in for the Facebook SDK's plugin class: it never signs anyone in, so every call answers "failed".
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Facebook
{
	private static Facebook instance;
	public string accessToken = string.Empty;
	public long accessExpires;
	private string applicationId, resultObjectName, resultMethodName;

	public static Facebook GetFacebook()
	{
		if (instance == null)
			instance = new Facebook();
		return instance;
	}

	public void Initialize(string applicationId)
	{
		this.applicationId = applicationId;
	}

	/// <summary>Results are sent as a string to this method of the object of that name.</summary>
	public void SetResultDelegate(string objectName, string methodName)
	{
		resultObjectName = objectName;
		resultMethodName = methodName;
	}

	public IEnumerator Authorize(string[] scope)
	{
		return Answer("failed");
	}

	public IEnumerator Request(string graphPath, Dictionary<string, string> param, string method)
	{
		return Answer("failed");
	}

	public IEnumerator Dialog(string url, Dictionary<string, string> param)
	{
		return Answer("failed");
	}

	/// <summary>The answer comes a frame later, as the SDK's would.</summary>
	private IEnumerator Answer(string result)
	{
		yield return null;
		GameObject target = resultObjectName == null ? null : GameObject.Find(resultObjectName);
		if (target != null)
			target.SendMessage(resultMethodName, result);
	}
}
