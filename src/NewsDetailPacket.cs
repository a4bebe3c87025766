/*
 * Request for one news entry whose id is posted as given; it returns inf_news.
 */
using UnityEngine;

internal class NewsDetailPacket : Packet
	{
		internal NewsDetailPacket(string news_id)
		{
			this.m_form.AddParam("id", news_id);
		}
		
		internal override string GetAddUrl()
		{
			return "news/get_news/";
		}
		
		internal override string GetModelName()
		{
			return "inf_news";
		}
	}
