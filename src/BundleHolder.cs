/*
 * Holds one Unity AssetBundle reference in a public field.
 */
using UnityEngine;

class BundleHolder
{
	public AssetBundle m_Bundle;
}
