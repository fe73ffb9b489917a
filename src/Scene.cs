/*
 * Tracks achievements for one game type. Start loads that type's flags and restores saved progress
 * for unfinished character achievements. One second later it subscribes to tap and state events of
 * child characters tagged "Achievement". Reaching every such character earns achievementAllAnim.
 * Each CharacterAchievement counts its character's exits from a named state, saves the count, and
 * earns its achievement once the count reaches its target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene : MonoBehaviour
{
	[System.Serializable]
	public class CharacterAchievement
	{
		public AF2DCharacter character;
		public Achievement achievement;
		public string state;
		public int count;
		/// <summary>
		/// Being a property, clickCount is not serialized by Unity. It starts at 0, and Start fills
		/// it from the saved value.
		/// </summary>
		public int clickCount { get; set; }
	}

	public GameType gameType;
	public Achievement achievementAllAnim;
	public List<CharacterAchievement> characterAchievements = new List<CharacterAchievement>();

	private Dictionary<Achievement, bool> achievementMap;
	private List<AF2DCharacter> clickedCharacters;
	private List<AF2DCharacter> clickableCharacters;
	private int clickedCharacterCount;

	#region Unity

	void Start()
	{
		// The map holds only achievements whose name starts with the game type's name.
		// achievementAllAnim and each listed achievement must therefore match it, or the lookups
		// below throw KeyNotFoundException.
		achievementMap = AchievementHelper.GetMap(gameType);

		// обновять состояния, если раньше не завершились
		foreach (CharacterAchievement c in characterAchievements)
			if (!achievementMap[c.achievement]) c.clickCount = AchievementHelper.GetAchievementValue(c.achievement);

		clickedCharacters = new List<AF2DCharacter>();
		clickableCharacters = GetComponentsInChildren<AF2DCharacter>().ToList();
		clickableCharacters = clickableCharacters.Where(c => c.tag == "Achievement").ToList();

		StartCoroutine(AddListener());
	}

	#endregion

	#region Achievement

	private void OnClickEvent(AF2DCharacter character, SpriteRenderer sprite, TouchEvent e)
	{
		if (e != TouchEvent.UP)
			return;

		if (!achievementMap[achievementAllAnim] && !clickedCharacters.Contains(character))
		{
			clickedCharacters.Add(character);
			clickedCharacterCount++;
			if (clickedCharacterCount >= clickableCharacters.Count)
				OnAchieve(achievementAllAnim);
		}
	}

	private void OnStateChangedEvent(AF2DCharacter character, int layer, AnimatorStateInfo previousState, AnimatorStateInfo currentState)
	{
		// A state change also counts the character as visited, like a tap.
		if (!achievementMap[achievementAllAnim] && !clickedCharacters.Contains(character))
		{
			clickedCharacters.Add(character);
			clickedCharacterCount++;
			// For example, with three tagged characters, the third distinct character to be tapped
			// or change state earns the achievement. clickedCharacters stops any character from
			// counting twice.
			if (clickedCharacterCount >= clickableCharacters.Count)
				OnAchieve(achievementAllAnim);
		}

		foreach (CharacterAchievement characterAchievement in characterAchievements)
		{
			// Progress uses previousState, so it rises when the character leaves the named state.
			// With count 5, the fifth exit earns the achievement.
			if (character == characterAchievement.character &&
				previousState.IsName(characterAchievement.state) &&
				!achievementMap[characterAchievement.achievement])
			{
				characterAchievement.clickCount++;
				AchievementHelper.SetAchievementValue(characterAchievement.achievement, characterAchievement.clickCount);

				if (characterAchievement.clickCount >= characterAchievement.count)
					OnAchieve(characterAchievement.achievement);
			}
		}
	}

	private void OnAchieve(Achievement achievement)
	{
		// Updating the local map stops any further counting for this achievement in this scene.
		achievementMap[achievement] = true;
		GameHelper.CreateAchievement(achievement);
	}

	#endregion
	
	#region Route

	IEnumerator AddListener()
	{
		// The subscriptions wait one second after Start, so taps and state changes before then are
		// not counted.
		yield return new WaitForSeconds(1f);
		clickableCharacters.ForEach(c => c.OnClickEvent += OnClickEvent);
		clickableCharacters.ForEach(c => c.OnStateChangedEvent += OnStateChangedEvent);
	}

	#endregion
}
