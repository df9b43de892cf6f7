/*
 * Forwards shake calls to the boss script and the camera shake. Shake and ShakeIntro play sound 4,
 * and ShakeIntro also emits ground particles.
 */
using UnityEngine;

public class ShakeEventListener : MonoBehaviour {
    public FinalBossController bossScript;

    public void Shake()
    {
        SfxManager.action.PlaySound(4);
        bossScript.Shake();
    }
    public void EmitGroundParticles()
    {
        bossScript.EmmitGroundParticles();
    }
    public void ShakeIntro()
    {
        BossIntroCameraShake.action.GroundShake();
        bossScript.EmmitGroundParticles();
        SfxManager.action.PlaySound(4);
    }
}
