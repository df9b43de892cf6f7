/*
 * Serializable pairing of an Enviroment value with a level count; the constructor sets both but
 * leaves enviroName unset.
 */
using System;
using UnityEngine;

[Serializable]
public class EnviromentSettings 
{

		
	public string enviroName;
	
	public Enviroment enviro;
	public int numberOfLevels;
	

	// CONSTRUCTOR
	public EnviromentSettings(Enviroment _enviro ,int _numberOfLevels){
	
	enviro = _enviro;
	numberOfLevels = _numberOfLevels;
		
	}
	
}
