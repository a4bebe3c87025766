/*
 * Stores one hero's experience, free skill points and per-skill levels, and computes a skill's
 * value from its level. The constructor seeds the level table, getters and setters read and write
 * it, and CalculateSkillValue combines a level with the per-skill growth exponent from
 * skillGrowth.
 */
using System.Collections.Generic;

// Skills internal handler
public class HeroSkills
{
    /// <summary>
    /// Subtracted from the level in CalculateSkillValue, so level 7 gives a base of 2.
    /// </summary>
    private const int _sStart = 5;  //Уровень после которого скилл начинает быстро, экспоненциально расти

    private int _freeSkillPoints;
    private Dictionary<SkillID, int> _skillsDictionary;
    private int _experience;

    internal HeroSkills()
    {
        _skillsDictionary = new Dictionary<SkillID, int>();

        // Seeds the ids cast from 1 to 6 with level 0, so the table is never empty.
        for (int i = 1; i < 7; i++)
        {
            _skillsDictionary.Add((SkillID)i, 0);
        }
    }

    internal void SetExperience(int value)
    {
        _experience = value;
    }

    internal int GetExperience()
    {
        return _experience;
    }

    internal int GetFreeSkillPoints()
    {
        return _freeSkillPoints;
    }

    internal void SetFreeSkillPoints(int value)
    {
        _freeSkillPoints = value;
    }

    // Коэффициент с которым растет скилл от старта роста и дальше
    private float skillGrowth(SkillID id)
    {
        switch (id)
        {
            case SkillID.agility:
                return 2.3f;
            case SkillID.attack:
                return 2.6f;
            case SkillID.defence:
                return 2.35f;
            case SkillID.health:
                return 2.45f;
            case SkillID.luck:
                return 2.5f;

            default:
                return 0f;
        }
    }

    internal void AddExperience(int exp)
    {
        SetExperience(_experience + exp);
    }

    internal int GetHighestSkillLevel()
    {
        int maxExp = int.MinValue;
        foreach (var char_skill in _skillsDictionary)
        {
            // Compares stored levels, not experience; because six entries always exist,
            // int.MinValue is never returned.
            maxExp = char_skill.Value > maxExp ? char_skill.Value : maxExp;
        }

        return maxExp;
    }

    internal void SetSkillLevel(SkillID id, int val)
    {
        // The indexer adds the id if it is absent, otherwise it overwrites the level.
        _skillsDictionary[id] = val;
    }

    internal int GetSkillLevel(SkillID id)
    {
        // An id that is not in the table throws KeyNotFoundException.
        return _skillsDictionary[id];
    }

    internal int CalculateSkillValue(SkillID id, int lvl)
    {
        // Hардкодное значение ранних (преростовых стадий)
        if (lvl < 7)
        {
            return 1;
        }
        else
        {
            // Вычисление роста после напряжного и быстрого роста скиллов
            float quant = UnityEngine.Mathf.Pow(lvl - _sStart, this.skillGrowth(id));
            int resultQuant = UnityEngine.Mathf.FloorToInt(quant);
            return resultQuant;
        }
    }
}
