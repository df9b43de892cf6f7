/*
 * Resumes the game by forwarding to the boss introduction.
 */
using UnityEngine;

public class IntroBossEvents : MonoBehaviour
{
	public void StartFadeOut()
	{
		BossIntroduction.instance.ResumeGame();
	}
}
