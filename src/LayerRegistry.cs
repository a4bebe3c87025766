/*
 * Holds one lazily created registry of 32 sprite layers and routes lookups, visibility changes and
 * draw order through it. The sort array starts as the identity, 0 to 31.
 */
using UnityEngine;
using System.Collections.Generic;

partial class LayerRegistry{

	private static LayerRegistry m_instance;
	
	private LayerRegistry()
	{		
		m_sortOrders = new int[32];
		m_layers = new SpriteLayer[32];
		Init();
	}
	
	static LayerRegistry()
	{
		m_instanceInit = true;
	}
	
	/// <summary>
	/// Stays true until GetInstance builds the instance, so the first static call constructs the
	/// registry.
	/// </summary>
	private static bool m_instanceInit = true;
	

	private int[] m_sortOrders;
	private SpriteLayer[] m_layers;
		
	/// <summary>
	/// There is no range check, so an id outside 0 to 31 throws from the array index.
	/// </summary>
	public static SpriteLayer GetLayer(int id)
	{
		return GetInstance().GetLayerByID(id);
	}
	
	internal static NodeHandle<SpritePrimitive> SetVisible(NodeHandle<SpritePrimitive> pri, bool visible)
	{		
		return GetInstance().SetLayerVisible(pri, visible);
	}		
	
	private static LayerRegistry GetInstance()
	{
		if (m_instanceInit)
		{
			m_instance = new LayerRegistry(); m_instanceInit = false;
		}
		return m_instance;
	}
	
	
	private SpriteLayer GetLayerByID(int id)
	{
		return m_layers[id];
	}
	
	private int[] GetSortOrders()
	{
		return m_sortOrders;
	}
	
	/// <summary>
	/// Layer ids in drawing order.
	/// </summary>
	internal static int[] GetDrawOrder()
	{
		// Returns the registry's own array rather than a copy, so any caller changing it changes
		// the draw order for everyone.
		return GetInstance().GetSortOrders();
	}
	
	/// <summary>
	/// Every layer starts empty, and layers are drawn in id order.
	/// </summary>
	private void Init()
	{
		for (int i = 0; i < m_layers.Length; i++)
		{
			m_layers[i] = new SpriteLayer();
			m_sortOrders[i] = i;
		}
	}
	

	private NodeHandle<SpritePrimitive> AddSpritePrimitive(int id, NodeHandle<SpritePrimitive> primitive)
	{
        return GetLayerByID(id).AddSpritePrimitive(primitive);
	}
	
	
	private void Remove(int id, NodeHandle<SpritePrimitive> primitive)
	{
		GetLayerByID(id).Remove(primitive);
	}
	

	private NodeHandle<SpritePrimitive> SetLayerVisible(NodeHandle<SpritePrimitive> pri, bool visible)
	{
		// The layer is chosen by the id carried in the primitive itself, and that layer's returned
		// handle is passed back unchanged.
		return GetLayerByID(pri.value.id).SetVisible(pri, visible);
	}
	

}
