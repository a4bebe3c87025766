/*
 * Request for the news index, returning the news_list model.
 */
using UnityEngine;

internal class NewsListPacket : Packet
	{
		internal override string GetAddUrl()
		{
			return "news/index/";
		}
		
		internal override string GetModelName()
		{
			return "news_list";
		}
	}
