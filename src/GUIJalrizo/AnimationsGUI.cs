using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GUIJalrizo {
	/// <summary>
	/// A sprite clip shown on its own object under a view. The view's animation collider passes
	/// presses and releases on to clickEventDown and clickEventUp while Enable is set.
	/// </summary>
	public class AnimationsGUI
	{
		internal EventHandler clickEventUp;

		internal EventHandler clickEventDown;

		internal Rect Rect;

		internal bool HiLight;

		internal bool Enable = true;

		internal SpriteAnimationClip SpriteClip;

		private string m_Name = "AnimationsGUI";

		private GameObject m_Object;

		private bool m_Visible = true;

		public AnimationsGUI()
		{
		}

		public AnimationsGUI(string name)
		{
			m_Name = name;
		}

		public AnimationsGUI(Transform parent)
		{
			m_Object = new GameObject(m_Name);
			m_Object.transform.parent = parent;
		}

		internal bool Visible
		{
			get { return m_Visible; }
			set
			{
				m_Visible = value;
				if (m_Object != null)
				{
					m_Object.SetActiveRecursively(value);
				}
			}
		}

		/// <summary>
		/// Puts the clip's object under parent and reports ready at once.
		/// </summary>
		internal void Init(Transform parent, EventHandler ready)
		{
			if (m_Object == null)
			{
				m_Object = new GameObject(m_Name);
			}
			if (SpriteClip != null)
			{
				m_Object.name = SpriteClip.name;
			}
			m_Object.transform.parent = parent;
			m_Object.transform.localScale = Vector3.one;
			m_Object.SetActiveRecursively(m_Visible);
			if (ready != null)
			{
				ready(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Plays the clip on the clip's object from its first frame (the frame passed is not used).
		/// </summary>
		internal void Start(int frame)
		{
			if (m_Object != null && SpriteClip != null)
			{
				(m_Object.GetComponent<SpriteAnimation>() ?? m_Object.AddComponent<SpriteAnimation>()).Play(SpriteClip);
			}
		}

		internal void Stop()
		{
			if (m_Object != null && m_Object.GetComponent<SpriteAnimation>() != null)
			{
				m_Object.GetComponent<SpriteAnimation>().Stop();
			}
		}

		/// <summary>
		/// Mirrors the clip, so that it faces the other way.
		/// </summary>
		internal void Rotate()
		{
			Vector3 scale = m_Object.transform.localScale;
			scale.x = -scale.x;
			m_Object.transform.localScale = scale;
		}

		internal void Delete()
		{
			SpriteClip = null;
			if (m_Object != null)
			{
				Object.Destroy(m_Object);
				m_Object = null;
			}
		}
	}
}
