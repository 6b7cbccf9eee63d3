/*
 * Plain data holder for coins, high scores, game time, unlocked monsters.
 */
using UnityEngine;

public class PlayerDataModel {
	public int totalCoins;
	public int highScoreCoins;
	public int highScoreDistance;
	public int totalGameTime;
	public int[] unlockedMonsters;
}
