using UnityEngine;

/// <summary>
/// The rolling zombie's health bar (Resources/Prefabs/HpBar): bar's x scale is the share of hp left.
/// </summary>
public class FatZombieHpBar : MonoBehaviour
{
	public Transform bar;

	public void Init()
	{
		bar.localScale = new Vector3(1, bar.localScale.y, bar.localScale.z);
	}

	public void UpdateHpBar(int hp, int maxHp)
	{
		bar.localScale = new Vector3(Mathf.Clamp01((float)hp / maxHp), bar.localScale.y, bar.localScale.z);
	}
}
