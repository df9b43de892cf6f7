/*
 * Drives an obstacle through messages. On enable it briefly activates the target to send Restart,
 * hiding it again unless justInit is set. Active shows the target and sends Init.
 */
using UnityEngine;

public class ObstacleActivator : MonoBehaviour
{
    public GameObject target;
    public bool justInit;

    void OnEnable()
    {
        target.SetActive(true);
        target.SendMessage("Restart", SendMessageOptions.DontRequireReceiver);
        if (!justInit)
        {
            target.SetActive(false);
        }
    }

    public void Active()
    {
        if (!justInit)
        {
            target.SetActive(true);
        }
        target.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
    }
}
