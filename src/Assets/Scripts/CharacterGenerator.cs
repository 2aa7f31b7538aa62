/*
 * Builds a random recruit: a coin-flip gender, then a name and illustration reserved for that
 * gender, an eight-face die, and a Skill modifier when the percent roll passes.
 */
using UnityEngine;

public class CharacterGenerator
{
	public string name;
	public string gender;
	public int illustrationNumber;
	public string[] die;
	public Modifier skill;
	
	public CharacterGenerator(float chanceToHaveSkill = 0f)
	{
		gender = Random.Range(0, 2) == 0 ? "Male" : "Female";
		name = NameManager.ReserveRandomName(gender);
		illustrationNumber = IllustrationManager.ReserveRandomIllustration(gender);
		die = DieGenerator.Generate();

		if(Chance.Check(chanceToHaveSkill))
		{
			skill = new Modifier();
			skill.Init("Skill");
		}
	}

	public static float skillChance
	{
		get
		{
			float chance = 0f;
			chance += (ActiveFeatures.GetFeatureState(ActiveFeature.Educated_Bonus))? 30f : 0f;
			// Example: turn 11 with the bonus active gives 30 + 10 × 0.1 = 31 percent.
			chance += (GameProgress.currentTurn - 1) * 0.1f;
			return chance;
		}
	}
}
