/*
 * Runs a shop transaction as a chain of server requests in a fixed order: sell, take off, take on,
 * buy-and-use, then buy. Each step queues a packet whose callback is the next step. When a step's
 * list is null or empty, it calls the next step directly with null arguments instead. The static
 * IsTransaction flag and the TRANSACTION spinner are set in Start and cleared after the last step.
 */
using System;
using System.Collections.Generic;

public class Transaction
{
	private List<string> m_BuyAndUseItems = new List<string>();
	private List<string> m_BuyItems = new List<string>();
	private List<string> m_TakeOffItems = new List<string>();
	private List<string> m_TakeOnItems = new List<string>();
	private List<string> m_SaleItems = new List<string>();

	private EventHandler m_EndTransaction;
	private EventHandler m_ErrorTransaction;
	private EventHandler m_EndTransactionParam;

	/// <summary>
	/// Keeps references to the lists as given. A null or empty list makes its step skip straight to
	/// the next one.
	/// </summary>
	internal Transaction(List<string> buy, List<string> sale, List<string> takeoff, List<string> takeon,
		List<string> buy_and_use, EventHandler OnEndTransaction, EventHandler OnEndTransactionParam,
		EventHandler OnErrorTransaction)
	{
		m_EndTransaction = OnEndTransaction;
		m_ErrorTransaction = OnErrorTransaction;
		m_EndTransactionParam = OnEndTransactionParam;
		m_BuyAndUseItems = buy_and_use;
		m_BuyItems = buy;
		m_TakeOffItems = takeoff;
		m_TakeOnItems = takeon;
		m_SaleItems = sale;
	}
	/// <summary>
	/// Shared by all instances; it is true from Start until the final callback runs.
	/// </summary>
	public static bool IsTransaction = false;
	internal void Start()
	{
		IsTransaction = true;

		World.Instance.m_SpinnerHandler.SetState("TRANSACTION", true);
		OnTransaction();
	}

	private void OnTransaction()
	{
		if (m_SaleItems != null && m_SaleItems.Count > 0)
		{
			ServerHandler.QueuePacketWithCallback(new SellItemsPacket(m_SaleItems), OnSaleComplited);
		}
		else
		{
			OnSaleComplited(null, null);
		}
	}

	private void OnSaleComplited(object sender, EventArgs e)
	{
		// A non-null sender is forwarded to the error handler, if one is set. The chain still
		// moves on to the next step either way.
		if (sender != null && m_ErrorTransaction != null)
		{
			m_ErrorTransaction(sender, e);
		}
		if (m_TakeOffItems != null && m_TakeOffItems.Count > 0)
		{
			ServerHandler.QueuePacketWithCallback(new TakeOffPacket(m_TakeOffItems), OnTakeOffComplite);
		}
		else
		{
			OnTakeOffComplite(null, null);
		}
	}

	private void OnTakeOffComplite(object sender, EventArgs e)
	{
		if (sender != null && m_ErrorTransaction != null)
		{
			m_ErrorTransaction(sender, e);
		}
		if (m_TakeOnItems != null && m_TakeOnItems.Count > 0)
		{
			ServerHandler.QueuePacketWithCallback(new UseItemsPacket(m_TakeOnItems), OnTakeOnComplited);
		}
		else
		{
			OnTakeOnComplited(null, null);
		}
	}

	private void OnTakeOnComplited(object sender, EventArgs e)
	{
		if (sender != null && m_ErrorTransaction != null)
		{
			m_ErrorTransaction(sender, e);
		}
		if (m_BuyAndUseItems != null && m_BuyAndUseItems.Count > 0)
		{
			ServerHandler.QueuePacketWithCallback(new BuyAndUsePacket(m_BuyAndUseItems), OnBuyComplited);
		}
		else
		{
			OnBuyComplited(null, null);
		}
	}

	private void OnBuyComplited(object sender, EventArgs e)
	{
		if (sender != null && m_ErrorTransaction != null)
		{
			m_ErrorTransaction(sender, e);
		}
		// This handler runs after buy-and-use and sends the plain buy list. OnBuyAndUseCompleted
		// is the final step despite its name.
		if (m_BuyItems != null && m_BuyItems.Count > 0)
		{
			ServerHandler.QueuePacketWithCallback(new BuyItemsPacket(m_BuyItems), OnBuyAndUseCompleted);
		}
		else
		{
			OnBuyAndUseCompleted(null, null);
		}
	}

	private void OnBuyAndUseCompleted(object sender, EventArgs e)
	{
		if (sender != null && m_ErrorTransaction != null)
		{
			m_ErrorTransaction(sender, e);
		}
		// All lists are set to null before the end callback runs.
		m_BuyAndUseItems = null;
		m_BuyItems = null;
		m_TakeOffItems = null;
		m_TakeOnItems = null;
		m_SaleItems = null;

		if (m_EndTransaction != null)
			m_EndTransaction(m_EndTransactionParam, null);
		World.Instance.m_SpinnerHandler.SetState("TRANSACTION", false);
		IsTransaction = false;

	}

	public override string ToString()
	{
		// Every list must be non-null here, since reading Count on a null list throws.
		return "sale: " + m_SaleItems.Count + "take off: " + m_TakeOffItems.Count
			+ "take on: " + m_TakeOnItems.Count + "buy and use : " + m_BuyAndUseItems.Count
				+ "buy: " + m_BuyItems.Count;
	}
}
