using UnityEngine;
using System.Collections;

public class SmokeSwitcher : MonoBehaviour {

	[SerializeField] private GameObject DaySmoke;
	[SerializeField] private GameObject NightSmoke;
	private bool started;

	// Use this for initialization
	private IEnumerator Start () {
		// Waits until Data.action exists before reading the environment.
		while (!Data.action) { yield return null; }
		Init();
		started = true;
	}

	// Start runs once; a later enable (a pooled town part reused) turns the smoke on again.
	private void OnEnable()
	{
		if (started)
			Init();
	}
	
	private void Init()
	{
	    // Enviroment
        if (ProceruralTown.instance.sceneEnviroment == Enviroment.day)
        {
            if(DaySmoke != null)
                DaySmoke.SetActive(true);
        }
        else
        {
            if(NightSmoke != null)
                NightSmoke.SetActive(true);
        }
	}

    /// <summary>
    /// Both smokes are cleared so the next enable turns on only the one that fits.
    /// </summary>
    private void OnDisable()
	{
		if(DaySmoke != null)
			DaySmoke.SetActive(false);
		if(NightSmoke != null)
			NightSmoke.SetActive(false);	
	}
}
