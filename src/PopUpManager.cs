/*
 * Keeps a static instance for other scripts, shows the big pop-up text and runs countdown timers
 * for power-ups. timerData is indexed by power-up type and timerGameObjects by on-screen slot.
 * Each active data entry points at its slot through currentGO, and each busy slot points back at
 * its data through currentData. ShowPowerUpTimer claims or restarts a slot. Update then drains the
 * time every frame and shows it as the slot's fill. An expired timer frees its slot and lets
 * ReassignPopUpTimer shift later timers toward the front.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PopUpManager : MonoBehaviour
{
    public static PopUpManager action;

    public UILabel text;
    public UILabel textRight;
    public Transform popUp;

    [System.Serializable]
    public class TimerPopUpGameObjects
    {
        public Transform timerBackground;
        public Transform timerIcon;
        public Transform timerTransform;
        public bool isBusy;
        public int currentData;
    }
    [System.Serializable]
    public class TimerPopUpData
    {
        public float timeRemaining;
        public float maxTime;
        public int currentGO;
        public bool isActive;
        public GameObject iconGO;
    }

    public Transform idleTimerIconsTransform;
    public GameObject[] timerIcons;

    [Header("PowerUpsTimer")]
    [Space(30)]
    public TimerPopUpGameObjects[] timerGameObjects;
    public TimerPopUpData[] timerData;

    public UILabel bigPopUpLabel;

    void Start()
    {
        // action is set only here, so code that runs before this Start cannot reach this instance
        // through it.
        action = this;
    }

    public class PopUp
    {
        public string text;
        public string text2;
        public GameObject icon;
        public float delay;
    }

    public void ShowBigPopUp(string str)
    {
        GameManager.action.ShowPopUpGroup(GameManager.action.bigPopUpGuis);
        bigPopUpLabel.text = str;
    }

    public IEnumerator DisplayPopUps()
    {
        yield return StartCoroutine(IgnoreTimeScale.WaitForSeconds(1.0f));
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePopupTimer();
    }

    void UpdatePopupTimer()
    {
        for(int i = 0; i < timerData.Length; i++)
        {
            if (timerData[i].isActive)
            {
                timerData[i].timeRemaining -= Time.deltaTime;
                if(timerData[i].timeRemaining <= 0)
                {
                    // Clamped at 0; the freed slot is hidden, so its fill is left as it is.
                    timerData[i].timeRemaining = 0;
                    timerData[i].isActive = false;
                    // Freeing the slot before ReassignPopUpTimer runs lets a later busy slot slide
                    // into it.
                    timerGameObjects[timerData[i].currentGO].isBusy = false;
                    timerGameObjects[timerData[i].currentGO].timerTransform.gameObject.SetActive(false);
                    timerData[i].iconGO.SetActive(false);

                    ReassignPopUpTimer();
                    continue;
                }
                // Fill is remaining over max, so 3 of 10 seconds left gives 0.3.
                timerGameObjects[timerData[i].currentGO].timerBackground.GetComponent<UISprite>().fillAmount = timerData[i].timeRemaining / timerData[i].maxTime;
            }
        }
    }

    void ReassignPopUpTimer()
    {
        // The pass moves busy slots one place left into free ones. With slot 0 free and slots 1
        // and 2 busy, slot 1 moves to 0 and, with slot 1 now free, slot 2 moves to 1 in the same
        // pass.
        for(int i = 0; i < timerGameObjects.Length - 1; i++)
        {
            if(timerGameObjects[i].isBusy == false && timerGameObjects[i + 1].isBusy == true)
            {
                // The data entry is repointed first, so its next fill update goes to the new slot.
                timerData[timerGameObjects[i + 1].currentData].currentGO = i;
                timerGameObjects[i + 1].timerTransform.gameObject.SetActive(false);
                timerGameObjects[i + 1].isBusy = false;
                timerGameObjects[i].timerTransform.gameObject.SetActive(true);
                timerGameObjects[i].currentData = timerGameObjects[i + 1].currentData;
                timerGameObjects[i].isBusy = true;
                // The icon follows its timer to the new slot's position.
                timerData[timerGameObjects[i].currentData].iconGO.transform.position = timerGameObjects[i].timerTransform.position;
            }
        }
    }
    
    public void ShowPowerUpTimer(float time, int type)
    {
        bool dataReused = false;
        // A type that is already running restarts with the new time and keeps its current slot.
        if(timerData[type].isActive == true)
        {
            timerData[type].maxTime = time;
            timerData[type].timeRemaining = time;
            dataReused = true;
        }

        if(dataReused == false)
        {
            // Takes the first free slot and sets up both sides of the link. If no slot is free,
            // the timer is not shown and its data stays inactive.
            for (int i = 0; i < timerData.Length; i++)
            {
                if (timerGameObjects[i].isBusy == false)
                {
                    timerGameObjects[i].currentData = type;
                    timerGameObjects[i].isBusy = true;
                    timerGameObjects[i].timerTransform.gameObject.SetActive(true);

                    timerData[type].currentGO = i;
                    timerData[type].maxTime = time;
                    timerData[type].timeRemaining = time;
                    timerData[type].isActive = true;
                    timerData[type].iconGO.SetActive(true);
                    timerData[type].iconGO.transform.position = timerGameObjects[i].timerTransform.position;
                    timerGameObjects[i].timerBackground.GetComponent<UISprite>().fillAmount = 1;
                    break;
                }
            }
        }
    }
}
