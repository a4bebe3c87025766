/*
 * Looks up avatar part data for a CharacterInfo. Init supplies the part array, and the counts
 * filter it by the character's current gender and race. Names and backgrounds are keyed by the
 * character's body index.
 */
using System.Collections.Generic;
using UnityEngine;

internal class HeroAvatarBuilder
	{
		private Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> headParts;
		
		private Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>> bodyParts;
		
		private CharacterInfo character;
		
		private HeroPartInfo[] parts;
		
		internal HeroAvatarBuilder(CharacterInfo character)
		{
			this.headParts = new Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>>();
			this.bodyParts = new Dictionary<EGender, Dictionary<ERace, List<HeroPartInfo>>>();
			this.character = character;
		}
		
		internal void Init(HeroPartInfo[] _parts)
		{
			this.parts = _parts;
		}
		
		internal Texture2D GetBackground(EGender gender, ERace race)
		{
			// Throws KeyNotFoundException when gender or race has no entry, and
			// ArgumentOutOfRangeException when the body index is past the end of the list.
			return this.bodyParts[gender][race][this.character.GetBody()].m_Background;
		}
		
		internal int GetBodyCount()
		{
			return this.CountParts(ETypePart.Body);
		}
		
		internal int GetHeadCount()
		{
			return this.CountParts(ETypePart.Head);
		}
		
		/// <summary>
		/// Parts of that type made for the hero's gender and race; none before Init.
		/// </summary>
		private int CountParts(ETypePart type)
		{
			int count = 0;
			if (this.parts != null)
			{
				foreach (HeroPartInfo part in this.parts)
				{
					if (part.m_TypePart == type && part.m_Gender == this.character.CurrGender && part.m_Race == this.character.CurrRace)
					{
						count++;
					}
				}
			}
			return count;
		}
		
		internal string BuildHeadName(EGender gender, ERace race)
		{
			// The body index is zero-padded to two digits, so female, human and body 3 give
			// "female_hum_03_head"; races other than human keep their enum name.
			string text = this.character.GetBody().ToString().PadLeft(2, '0');
			string text2 = gender.ToString();
			string text3 = (race == ERace.human) ? "hum" : race.ToString();
			string text4 = text2 + "_" + text3 + "_" + text + "_head";
			return text4;
		}
	}
