/*
 * Posts skill points as a JSON-style array string to the update_skill path; the result names
 * current_user.
 */
using System.Collections.Generic;
using UnityEngine;

internal class UpdateSkillsPacket : Packet
	{
		internal UpdateSkillsPacket(Dictionary<SkillID, int> skills_points)
		{
			this.m_form.AddParam("skills", this.BuildSkillsJson(skills_points));
		}
		
		/// <summary>
		/// Builds one single-key object per entry, keyed by the SkillID name, in dictionary
		/// enumeration order; {A:3, B:1} becomes [{"A":3},{"B":1}], and an empty dictionary gives
		/// [].
		/// </summary>
		private string BuildSkillsJson(Dictionary<SkillID, int> skills_points)
		{
			string text = "[";
			int num = 0;
			using (Dictionary<SkillID, int>.Enumerator enumerator = skills_points.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<SkillID, int> current = enumerator.Current;
					string previous = text;
					text = string.Concat(new string[]
					{
						previous, 
						"{\"", 
						current.Key.ToString(), 
						"\":", 
						current.Value.ToString(), 
						"}"
					});
					// A comma follows every entry but the last, tracked by comparing num with
					// Count - 1.
					if (num < skills_points.Count - 1)
					{
						text += ",";
					}
					num++;
				}
			}
			text += "]";
			return text;
		}
		
		internal override string GetModelName()
		{
			return "current_user";
		}
		
		internal override string GetAddUrl()
		{
			return "player/update_skill/";
		}
	}
