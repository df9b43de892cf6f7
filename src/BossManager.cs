/*
 * Holds boss configuration: a scene component publishes itself through the static action field and
 * carries a list of BossPaternData entries, each giving three rounds of attack patterns plus
 * per-boss settings and counters.
 */
using UnityEngine;
using System.Collections.Generic;
public class BossManager : JalnovexBehavior {
	public static BossManager action;
	public List<BossPaternData> bossData = new List<BossPaternData>();
	public int _bossRoundSpeed = 25;

	private void Awake()
	{
		// Set in Awake, so it is null before then and refers to the last BossManager to wake if
		// there are several.
		action = this;
	}
}

[System.Serializable]

public class BossPaternData
{
	public enum bossPatternType
	{
		AvoidOb1,AvoidOb2,AvoidOb3,JumpBus1,JumpBus2,JumpBus3,TaxiJump1,TaxiJump2,TaxiJump3,TaxiOver1,TaxiOver2,TaxiOver3,TaxiSlide1,TaxiSlide2,TaxiSlide3,SpawnZombie1,SpawnZombie2,SpawnZombie3,
		EscapeCharge1,EscapeRun1,AvoidObEasy1,AvoidObEasy2,AvoidObEasy3
	}
	public enum BossType
	{
		ghoul,viking,ghoul_V2,ghoul_V3,ghoul_V4,viking_02,viking_03,victoria
	}

	public enum BossAppearingMethod
	{
		Standing, Jumping
	}

	[Header("FIRST ROUND Pattern sequence")]
	[Space(10)]
	[Space(10)]
	public bossPatternType[] firstRound;
	[Header("SECOND ROUND Pattern sequence")]
	[Space(10)]
	[Space(10)]
	public bossPatternType[] secondRound;
	[Header("THIRD ROUND Pattern sequence")]
	[Space(10)]
	[Space(10)]
	public bossPatternType[] thirdRound;

	/// <summary>
	/// Both arrays default to three entries, the same count as the three round sequences above.
	/// </summary>
	public BossAppearingMethod[] bossApearStyle = new BossAppearingMethod[3];
	public int[] boosExtraHP = new int[3];
	public BossType bossType;
	public int reward_coins;
	public int zombiesToKill;
	public int zombiesToKillInit;
	public int zombiesKilled;
	public int totalZombiesKilled;
	public int zombiesToKill2;
	public int bossAppearences;
	public int bossHp;
	public int bossCurrentHp;
	public bool isBossKilled;
}
