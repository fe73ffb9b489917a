/*
 * Keeps achievement data in PlayerPrefs under keys built from the lowercased enum name. The bare
 * name holds 1 once the achievement is earned. The "_value" key holds a progress counter. The
 * "_open" key holds a flag that counts as 1 while it has never been written. The map builders read
 * the bare flag for each enum value, and one of them keeps only values whose lowercased name
 * starts with the lowercased game type name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementHelper : MonoBehaviour
{
	public static bool GetAchievement(Achievement achievement)
	{
		return PlayerPrefs.GetInt(achievement.ToString().ToLower(), 0) == 1;
	}

	public static int GetAchievementValue(Achievement achievement)
	{
		return PlayerPrefs.GetInt(achievement.ToString().ToLower() + "_value", 0);
	}

	public static bool IsOpen(Achievement achievement)
	{
		// An "_open" key that was never written counts as open, so this returns true until
		// SetIsOpen stores 0.
		return PlayerPrefs.GetInt(achievement.ToString().ToLower() + "_open", 1) == 1;
	}

	public static void SetIsOpen(Achievement achievement, bool isOpen = true)
	{
		PlayerPrefs.SetInt(achievement.ToString().ToLower() + "_open", isOpen ? 1 : 0);
	}

	public static void SetAchievement(Achievement achievement, bool achieved = true)
	{
		PlayerPrefs.SetInt(achievement.ToString().ToLower(), achieved ? 1 : 0);
		// The open flag follows the achieved flag, so Reset also marks the achievement closed and
		// it drops out of GetOpen.
		SetIsOpen(achievement, achieved);
	}

	public static void SetAchievementValue(Achievement achievement, int value)
	{
		PlayerPrefs.SetInt(achievement.ToString().ToLower() + "_value", value);
	}

	public static Dictionary<Achievement, bool> GetMap(GameType type)
	{
		Dictionary<Achievement, bool> map = new Dictionary<Achievement, bool>();

		foreach (Achievement value in Enum.GetValues(typeof(Achievement)))
			if (value.ToString().ToLower().StartsWith(type.ToString().ToLower()))
				map.Add(value, GetAchievement(value));

		return map;
	}

	public static Dictionary<Achievement, bool> GetMap()
	{
		Dictionary<Achievement, bool> map = new Dictionary<Achievement, bool>();

		foreach (Achievement value in Enum.GetValues(typeof(Achievement)))
				map.Add(value, GetAchievement(value));

		return map;
	}

	public static List<Achievement> GetOpen()
	{
		List<Achievement> list = new List<Achievement>();

		foreach (Achievement value in Enum.GetValues(typeof(Achievement)))
			if (GetAchievement(value) && IsOpen(value))
				list.Add(value);

		return list;
	}

	public static void Reset(Achievement achievement)
	{
		SetAchievement(achievement, false);
		SetAchievementValue(achievement, 0);
	}

	public static void ResetAll()
	{
		foreach (Achievement achievement in Enum.GetValues(typeof(Achievement)))
			Reset(achievement);
	}
}
