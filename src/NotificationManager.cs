/*
 * Grants two first-day rewards and schedules local notifications through the Android plugin
 * adaptor. PlayerPrefs hold the first launch timestamp and a phase from 0 to 2.
 * CheckNotificationReward records the timestamp on its first call, then within 24 hours grants
 * reward 1 or 2 and advances the phase. Once the phase is 2, or the window has passed, it shows
 * the event tutorial or checks event rewards instead. On quit the next pending day-one
 * notification is scheduled, event reminders are scheduled on pause or quit, and Start clears the
 * two day-one notifications.
 */
using UnityEngine;
using ZombieRush.Event;
using System;
using ZombieRush.UI;
using Flurry;

public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Fixed notification ids for the 8-hour, 4-hour and event-end reminders; the day-one
    /// notifications use 101 and 102.
    /// </summary>
    const int PARAM_NOTIFICATIONCODE_EVENT8 = 1108;
    const int PARAM_NOTIFICATIONCODE_EVENT4 = 1104;
    const int PARAM_NOTIFICATIONCODE_EVENTEND = 1100;

    public static NotificationManager instance;

    private static int firstRewardAmount = 5;
    private static int secondRewardAmount = 15;

    /// <summary>
    /// Delays in minutes, multiplied by 60 when scheduled, so 120 becomes 7200 seconds.
    /// </summary>
    private int twoHourNotificationDelayInMinutes = 120;
    private int sixHourNotificationDelayInMinutes = 600;

    /// <summary>
    /// Rewards are granted only within this many minutes of the first launch; 1440 minutes is 24
    /// hours.
    /// </summary>
    private int RewardValidityInMinutes = 1440;

    private bool ShowDebugMessange;

    private static TimeSpan remainingEventTime;

    void Start()
    {
        instance = this;
        GarnoviaAndroidPluginAdaptor.instance.ClearPendingNotification(101);
        GarnoviaAndroidPluginAdaptor.instance.ClearPendingNotification(102);
    }

    public bool CheckNotificationReward()
    {
        // The very first call only stores the launch time as a UNIX timestamp, so no reward is
        // granted on first launch.
        if (!PlayerPrefs.HasKey("FirstLaunchDate"))
        {
            PlayerPrefs.SetInt("FirstLaunchDate", (UNIXTimestamp.GetUNIXTimestampInt(DateTime.Now)));
            return false;
        }

        int currentPhase = PlayerPrefs.GetInt("CurrentNotificationPhase", 0);
        DateTime firstLogin = UNIXTimestamp.ConvertTimestampToDateTime(PlayerPrefs.GetInt("FirstLaunchDate"));

        if (ShowDebugMessange)
            Debug.LogError("Current Difference " + (DateTime.Now - firstLogin).Minutes);
        // Compares TotalMinutes, so 1 day 3 hours counts as 1620 minutes and falls outside the
        // window.
        if ((DateTime.Now - firstLogin).TotalMinutes < RewardValidityInMinutes)
        {
            // Phase 0 grants reward 1 and phase 1 grants reward 2. Each call advances at most one
            // phase, and the method returns true only when a reward was granted.
            if (currentPhase == 0)
            {
                AddReward(1);
                PlayerPrefs.SetInt("CurrentNotificationPhase", 1);
                return true;
            }
            else if (currentPhase == 1)
            {
                AddReward(2);
                PlayerPrefs.SetInt("CurrentNotificationPhase", 2);
                return true;
            }
            else
            {
                if (ShowDebugMessange)
                    Debug.LogError("All NOTIFICATION REWARDS GRANTED");

                // Players who have not finished the event tutorial, or who are in offline mode,
                // see the tutorial instead of the event reward check.
                if (Data.action.finishedEventTutorial == 0 || Data.action.isOfflineMode)
                {
                    EventTutorialContent.Show();
                }
                else
                {
                    Singleton<EventManager>.Instance.CheckEventReward();
                }
            }
        }
        else
        {
            if (ShowDebugMessange)
                Debug.LogError("More than one day has passed since first login, sorry but no reward");


            if (Data.action.finishedEventTutorial == 0 || Data.action.isOfflineMode)
            {
                EventTutorialContent.Show();
            }
            else
            {
                Singleton<EventManager>.Instance.CheckEventReward();
            }
            // Forcing phase 2 ends the day-one sequence: later calls grant no reward, and
            // SetupDayOneNotifications schedules nothing.
            PlayerPrefs.SetInt("CurrentNotificationPhase", 2);
        }

        return false;
    }

    /// <summary>
    /// Reward 1 is firstRewardAmount eyeballs and reward 2 is secondRewardAmount energy; any other
    /// id does nothing. After adding a reward, progress is saved locally and to the backend, the
    /// GUI refreshes and an event is logged.
    /// </summary>
    void AddReward(int rewardId)
    {
        if (rewardId == 1)
        {
            //add reward to inventory
            if (ShowDebugMessange)
                Debug.LogError("NOTIFICATION REWARD FOR DAY " + rewardId + " ADDED," + firstRewardAmount + " EYES");
            ZombieRush.Player.RewardManager.AddReward(
                ZombieRush.Player.RewardSource.SecondLogin,
                new ZombieRush.Player.Reward[]
		            {
		                new ZombieRush.Player.Reward(firstRewardAmount, ZombieRush.Player.RewardType.Eyeball)
		            }, true, true);
            
            Data.action.SaveDataToPlayerPrefs();
            ParseBackend.instance.SaveData();
            GameManager.action.UpdateGameGui();

            FlurryController.instance.LogEvent(
                    "DAY1_NOTIFICATION_REWARD1"
            );
        }
        else if (rewardId == 2)
        {
            if (ShowDebugMessange)
                Debug.LogError("NOTIFICATION REWARD FOR DAY " + rewardId + " ADDED," + secondRewardAmount + " REDBULS");

            ZombieRush.Player.RewardManager.AddReward(
                ZombieRush.Player.RewardSource.ThirdLogin,
                new ZombieRush.Player.Reward[]
		            {
		                new ZombieRush.Player.Reward(secondRewardAmount, ZombieRush.Player.RewardType.Energy)
		            }, true, true);

            Data.action.SaveDataToPlayerPrefs();
            ParseBackend.instance.SaveData();
            GameManager.action.UpdateGameGui();

            FlurryController.instance.LogEvent(
                    "DAY1_NOTIFICATION_REWARD2"
            );
        }
    }

    void SetupDayOneNotifications()
    {
        // Schedules only the notification for the next reward still to claim: id 101 after 120
        // minutes in phase 0, id 102 after 600 minutes in phase 1, and nothing from phase 2 on.
        int currentPhase = PlayerPrefs.GetInt("CurrentNotificationPhase", 0);
        if (currentPhase == 0)
        {
            if (ShowDebugMessange)
                Debug.LogError("SETUP REWARDS NOTIFICAITON FOR REWARD NUMBER " + currentPhase + " for " + twoHourNotificationDelayInMinutes + "minutes");

            GarnoviaAndroidPluginAdaptor.instance.SetPendingNotificationBySeconds(101,
            twoHourNotificationDelayInMinutes * 60,
            "ZOMBIE RUSH",
            Language.Get("notification_twoHours", "static_Guis"),
            false);
        }
        else if (currentPhase == 1)
        {
            if (ShowDebugMessange)
                Debug.LogError("SETUP REWARDS NOTIFICAITON FOR REWARD NUMBER " + currentPhase + " for " + sixHourNotificationDelayInMinutes + "minutes");
            GarnoviaAndroidPluginAdaptor.instance.SetPendingNotificationBySeconds(102,
            sixHourNotificationDelayInMinutes * 60,
            "ZOMBIE RUSH",
            Language.Get("notification_sixHours", "static_Guis"),
            false);
        }
    }

    static bool isEventDataRetrieved = false;
    static bool isCompleteAllEventGoals = false;

    public static void SetupEventData()
    {
        isEventDataRetrieved = true;
    }

    /// <summary>
    /// Enabling clears the all-goals-complete flag so the 8- and 4-hour reminders are scheduled.
    /// Disabling suppresses those two, but not the event-end notice.
    /// </summary>
    public static void ToggleTimebaseEventNotification(bool isEnable)
    {
        isCompleteAllEventGoals = !isEnable;
    }

    void SetupEventNotification()
    {
        if (!isEventDataRetrieved)
            return;

        // Reminders are timed for when 8 and 4 hours remain. With 10 hours left they are due in 2
        // hours (7200 s) and 6 hours (21600 s), and the end notice in 36000 s. A reminder whose
        // moment has already passed is skipped.
        TimeSpan eightHourRemainingTime = EventManager.remainingTime.Subtract(new TimeSpan(8, 0, 0));
        TimeSpan fourHourRemainingTime = EventManager.remainingTime.Subtract(new TimeSpan(4, 0, 0));

        if (!isCompleteAllEventGoals)
        {
            if (!isCompleteAllEventGoals && eightHourRemainingTime > TimeSpan.Zero)
                GarnoviaAndroidPluginAdaptor.instance.SetPendingNotificationBySeconds(PARAM_NOTIFICATIONCODE_EVENT8,
                Convert.ToInt32(eightHourRemainingTime.TotalSeconds),
                "ZOMBIE RUSH",
                string.Format(
                Language.Get("EVENT_NOTIFICATION_REMAINING", "static_Guis"),
                Language.Get(Singleton<EventManager>.Instance.GetCurrentEventData().titleID),
                "8"),
                false);

            if (!isCompleteAllEventGoals && fourHourRemainingTime > TimeSpan.Zero)
                GarnoviaAndroidPluginAdaptor.instance.SetPendingNotificationBySeconds(PARAM_NOTIFICATIONCODE_EVENT4,
                Convert.ToInt32(fourHourRemainingTime.TotalSeconds),
                "ZOMBIE RUSH",
                string.Format(
                Language.Get("EVENT_NOTIFICATION_REMAINING", "static_Guis"),
                Language.Get(Singleton<EventManager>.Instance.GetCurrentEventData().titleID),
                "4"),
                false);
        }
        // The event-end notice is scheduled whether or not all goals are complete.
        GarnoviaAndroidPluginAdaptor.instance.SetPendingNotificationBySeconds(PARAM_NOTIFICATIONCODE_EVENTEND,
            Convert.ToInt32(EventManager.remainingTime.TotalSeconds),
            "ZOMBIE RUSH",
            string.Format(
            Language.Get("EVENT_NOTIFICATION_FINISH", "static_Guis"),
            Language.Get(Singleton<EventManager>.Instance.GetCurrentEventData().titleID)),
            false);
    }

    /// <summary>
    /// Pausing schedules only the event notifications; the day-one notification is scheduled only
    /// on quit.
    /// </summary>
    void OnApplicationPause(bool status)
    {
        if (status)
        {
            SetupEventNotification();
        }
    }

    void OnApplicationQuit()
    {
        SetupEventNotification();
        SetupDayOneNotifications();
    }
}
