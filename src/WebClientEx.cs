/*
 * A WebClient whose requests get a timeout in milliseconds, 10000 by default.
 */
using System;
using System.Net;

public class WebClientEx : WebClient
{
	private int timeoutvalue;

	public int Timeout
	{
		get
		{
			return this.timeoutvalue;
		}
		set
		{
			this.timeoutvalue = value;
		}
	}

	public WebClientEx()
	{
		this.timeoutvalue = 10000;
	}

	internal void IncreaseTimeout(int inc_milliseconds)
	{
	}

	protected override WebRequest GetWebRequest(Uri address)
	{
		WebRequest webRequest = base.GetWebRequest(address);
		// The timeout is applied per request, so changing Timeout affects only requests created
		// after the change.
		webRequest.Timeout = this.timeoutvalue;
		return webRequest;
	}
}
