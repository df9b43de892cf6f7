/*
 * Serializable bag of public integer settings, split by its own comments into environment and
 * obstacle groups, with no logic of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class levelPr {
	
	//	...................... enviroment ...............................
	public int segments;
	public int accelTime;
	public int poolGroup;
	
	/// <summary>
	/// These percentage fields are plain ints; nothing here checks their range or that they add up
	/// to any total.
	/// </summary>
	public int babyVeryEasyPercent;
	public int superVeryEasyPercent;

	public int veryEasyPercent;
	public int easyPercent;
	public int mediumPercent;
	public int hardPercent;
	
	
	//	...................... Obstacles ............................... 
	public int visualCSection;   // for TutorialType
	public int crossCSection;   // for TutorialType
	public int straightCSection; // for TutorialType
	
	public int TpatternTsection;
	public int straightTsection;	//for TutorialType//

}
