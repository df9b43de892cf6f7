/*
 * Places pooled crosshair markers on targets ahead of the player each frame, with the equipped
 * weapon deciding how many rays are cast and from where. Update casts rays forward and, while the
 * player jumps, along three directions supplied by the weapon. It matches each hit transform by
 * exact name and passes any newly seen target to SpawnCrossHair. SpawnCrossHair takes a marker
 * from laserPool, parents it to the target and offsets it for that kind of target. The lastObject
 * fields remember what each ray last marked, so a marker is spawned once per target rather than
 * every frame. LaserCastResetPool resets the pool and restores the layers the sniper path changed;
 * every ray is limited by range, which only OnEnable sets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LaserCast only do raycasting for the crosshair
/// </summary>
public class LaserCast : MonoBehaviour
{

    /// <summary>
    /// Chooses which crosshair slot a spawn fills. Only the fourBarrels path uses left and right;
    /// every other path spawns into middle.
    /// </summary>
    private enum HitPos
    {
        left, right, middle
    }

    /// <summary>
    /// Sideways offset in world units along player.right for the fourBarrels lane rays. With the
    /// player at x = 0 facing +z, the right and left rays start at x = 4 and x = -4 and run
    /// parallel to the middle one.
    /// </summary>
    private const int laneDistance = 4; // The distance between two lanes
    /// <summary>
    /// Gives the origin of every ray. It also gives the direction of every ray except the three
    /// jump rays, which start here but point along the weapon's rayCast transforms.
    /// </summary>
    public Transform player;
    /// <summary>
    /// Supplies every crosshair marker. Markers are taken with InstantiatePool and handed back
    /// either one at a time with DestroyPool or together through ResetPool.
    /// </summary>
    public PoolSpawnManager laserPool;
    /// <summary>
    /// Cached in Awake and read only by the jump rays. Everywhere else the class goes through
    /// Singleton&lt;WeaponManager&gt;.Instance each time.
    /// </summary>
    private WeaponManager weaponManager;

    /// <summary>
    /// The target the forward ray last marked. Comparing each new hit against it keeps a fresh
    /// marker from being spawned every frame while the same target stays under the ray.
    /// </summary>
    private Transform lastObject;
    /// <summary>
    /// Per-lane counterparts of lastObject for the fourBarrels side rays. Each lane de-duplicates
    /// on its own.
    /// </summary>
    private Transform lastObjectLeft;
    private Transform lastObjectRight;

    /// <summary>
    /// Kept apart from lastObject, so a jump-ray target neither blocks nor is blocked by the
    /// forward ray's bookkeeping.
    /// </summary>
    private Transform lastObjectOnJumping;

    /// <summary>
    /// The marker most recently spawned into each slot. A new spawn into a slot simply replaces the
    /// reference, and resetting the pool does not null these fields.
    /// </summary>
    private GameObject currentMiddleCrossHair;
    private GameObject currentRightCrossHair;
    private GameObject currentLeftCrossHair;

    /// <summary>
    /// Hit results are stored as fields. Each Physics.Raycast call overwrites its own struct, and
    /// the jump-miss check reads the three jump structs together after all three casts.
    /// </summary>
    private RaycastHit hitInfo;
    private RaycastHit hitRight;
    private RaycastHit hitLeft;

    
    /// <summary>
    /// Filled only by the jump rays, one per weapon rayCast transform, in the order rayCast,
    /// rayCast2, rayCast3.
    /// </summary>
    private RaycastHit hitDown90;
    private RaycastHit hitDown65;
    private RaycastHit hitDown30;




    /// <summary>
    /// Maximum length of every ray in this class. Only OnEnable assigns it, so a weapon type it
    /// does not handle keeps whatever value was set last.
    /// </summary>
    private float range;
    private Vector3 raycastDirection;

    //################ Crosshair position PER target #######################################
    private float extraRange = 10.0f;
    /// <summary>
    /// Read only in OnEnable and never changed in this class. The rocket launcher therefore gets
    /// range 40 + 10 = 50. If this were false, its range would be 0.1 and its rays would reach
    /// almost nothing.
    /// </summary>
    private bool isBazookaShowCrosshair = true;
    /// <summary>
    /// Local offsets from the hit target's pivot. The marker is parented to the target, so each
    /// vector is in the target's local space and scales with it. zombiePosSniper replaces zombiePos
    /// for plain zombies only while the sniper is equipped.
    /// </summary>
    private Vector3 zombiePos = new Vector3(0.0f, 2.3f, 1.7f);
    private Vector3 zombiePosSniper = new Vector3(0.1f,3.1f,1.7f);
    private Vector3 fatZombiePos = new Vector3(0.0f, 2.6f, -2.0f);
    private Vector3 zombieManHole = new Vector3(0.0f, 1.6f, -1.0f);
    private Vector3 barrelPos = new Vector3(0.0f, -0.5f, -1.3f);

    /// <summary>
    /// Targets the sniper path has marked and moved to layer 2. ResetLayers puts each one back on
    /// layer 0 and empties the list.
    /// </summary>
    public List<Transform> tmpZombies = new List<Transform>();

    /// <summary>
    /// Only the sniper branch checks this flag. LaserCastResetPool clears it when given a positive
    /// delay, and ResumeRaycast or OnEnable sets it again.
    /// </summary>
    public bool canRaycast = true;

    private void Awake()
    {
        weaponManager = Singleton<WeaponManager>.Instance;
    }
    /// <summary>
    /// Recomputes range from the equipped weapon's type and upgrade level each time the component
    /// is enabled. Re-enabling after a weapon change therefore picks up the new range.
    /// </summary>
    private void OnEnable()
    {
        canRaycast = true;

        // With no manager or no weapon, the method returns before range is touched. canRaycast has
        // already been set to true by then.
        if (Singleton<WeaponManager>.Instance == null || Singleton<WeaponManager>.Instance.currentWeapon == null)
        {
            return;
        }

        if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.gun)
        {
            // Range is the weapon's bonus at its current level plus extraRange. A
            // rangeBonus of 30 at that level gives 30 + 10 = 40. Indices 0, 1 and 3 of
            // Data.action.weapons are read for gun, sniper and four-barrels.
            range = Data.action.weapons[0].rangeBonus[Data.action.weapons[0].level] + extraRange;
        }

        if(Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper)
        {
            range = Data.action.weapons[1].rangeBonus[Data.action.weapons[1].level] + extraRange;
        }

        if(Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.fourBarrels)
        {
            range = Data.action.weapons[3].rangeBonus[Data.action.weapons[3].level] + extraRange;
        }

        // The rocket launcher's range is a fixed value rather than one read from
        // Data.action.weapons.
        if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.rocketLuncher)
        {
            if (isBazookaShowCrosshair)
            {
                range = 40 + extraRange;
            }
            else
            {
                range = 0.1f;
            }
        }
    }

    /// <summary>
    /// Forgets every remembered target, so after re-enabling, the first hit on any target spawns a
    /// fresh marker. The pool is reset only if at least one crosshair reference is set.
    /// </summary>
    private void OnDisable()
    {
        lastObject = null;
        lastObjectLeft = null;
        lastObjectRight = null;
        lastObjectOnJumping = null;

        if (currentMiddleCrossHair != null ||
            currentRightCrossHair != null ||
            currentLeftCrossHair != null)
        {
            if (laserPool != null)
            {
                    LaserCastResetPool(0.0f);
            }
        }  
    }

    /// <summary>
    /// Runs once per frame. The equipped weapon picks one of three branches: sniper, fourBarrels,
    /// or the classic branch, which covers every other type including the rocket launcher.
    /// </summary>
    private void Update()
    {
        // While the player is dead, any markers are released and no rays are cast.
        if (MainGameManager.IS_PLAYER_KILLED)
        {
            if (currentMiddleCrossHair != null ||
                currentRightCrossHair != null ||
                currentLeftCrossHair != null)
            {
                if (laserPool != null)
                {
                        LaserCastResetPool(0.0f);
                }
            }
            return;
        }
        // The start boost is handled the same way: markers are cleared and raycasting is skipped
        // for the frame.
        if (StartBoost.isActivated == true)
        {
            if (currentMiddleCrossHair != null ||
                currentRightCrossHair != null ||
                currentLeftCrossHair != null)
            {
                if (laserPool != null)
                {
                    LaserCastResetPool(0.0f);
                }
            }
            return;
        }

        // Sniper process
        if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper && canRaycast)
        {
            // A marked target is moved to layer 2, Unity's Ignore Raycast layer, which
            // Physics.Raycast skips under its default mask. The next frame's ray passes through it
            // and can mark whatever stands behind. For example, with two zombies in a line, frame
            // one marks the near one and frame two the far one. The tmpZombies check stops
            // double-marking.
            if (Physics.Raycast(player.position, player.forward, out hitInfo, this.range))
            {
                if (hitInfo.transform.name == "Zombie" && !tmpZombies.Contains(hitInfo.transform))
                {
                    lastObject = hitInfo.transform;
                    SpawnCrossHair(hitInfo, 0, HitPos.middle);
                    hitInfo.transform.gameObject.layer = 2;
                    tmpZombies.Add(hitInfo.transform);
                }

                // A manhole zombie is marked only while the player is sliding. The classic branch
                // applies the same rule; the fourBarrels branch does not.
                if (hitInfo.transform.name == "ZombieManhole" && PlayerController.instance.isSliding && !tmpZombies.Contains(hitInfo.transform))
                {
                    lastObject = hitInfo.transform;
                    SpawnCrossHair(hitInfo, 5, HitPos.middle);
                    hitInfo.transform.gameObject.layer = 2;
                    tmpZombies.Add(hitInfo.transform);
                }

                if (hitInfo.transform.name == "ZombieRoll" && !tmpZombies.Contains(hitInfo.transform))
                {
                    lastObject = hitInfo.transform;
                    SpawnCrossHair(hitInfo, 1, HitPos.middle);
                    hitInfo.transform.gameObject.layer = 2;
                    tmpZombies.Add(hitInfo.transform);
                }

                // Here "ramp" is matched by name alone. The fourBarrels branch also requires the
                // ramp's grandparent to be named "Barrel".
                if (hitInfo.transform.name == "ramp" && !tmpZombies.Contains(hitInfo.transform))
                {
                    lastObject = hitInfo.transform;
                    SpawnCrossHair(hitInfo, 3, HitPos.middle);
                    hitInfo.transform.gameObject.layer = 2;
                    tmpZombies.Add(hitInfo.transform);
                }

                // A Boss uses type 2, whose offset depends on FinalBossController's current boss.
                if (hitInfo.transform.name == "Boss" && !tmpZombies.Contains(hitInfo.transform))
                {
                    lastObject = hitInfo.transform;
                    SpawnCrossHair(hitInfo, 2, HitPos.middle);
                    hitInfo.transform.gameObject.layer = 2;
                    tmpZombies.Add(hitInfo.transform);
                }
            }
            else
            {
                // On a miss, markers are released only when no sniper targets are held and
                // lastObject is set. While tmpZombies has entries, the markers stay in place.
                if(tmpZombies.Count <= 0)
                {
                    if (lastObject != null)
                    {
                        lastObject = null;
                        if (laserPool != null)
                        {
                            LaserCastResetPool(0.0f);
                        }
                    }
                }
            }
        }
        // Classic weapon process
        else if (Singleton<WeaponManager>.Instance.currentWeapon.type != WeaponType.fourBarrels &&
                 Singleton<WeaponManager>.Instance.currentWeapon.type !=  WeaponType.sniper)
        {

            // Casts a single forward ray; a marker is spawned only when the hit transform differs
            // from lastObject. The name checks are separate ifs, but a transform has only one
            // name, so at most one of them matches per frame.
            if (Physics.Raycast(player.position, player.forward, out hitInfo, this.range))
            {
                if (hitInfo.transform.name == "Zombie")
                {
                    if (lastObject != hitInfo.transform)
                    {
                        lastObject = hitInfo.transform;
                        SpawnCrossHair(hitInfo, 0, HitPos.middle);
                    }
                }

                // Manhole zombies count only while the player slides, matching the sniper rule.
                if (hitInfo.transform.name == "ZombieManhole" && PlayerController.instance.isSliding)
                {
                    if (lastObject != hitInfo.transform)
                    {
                        lastObject = hitInfo.transform;
                        SpawnCrossHair(hitInfo, 5, HitPos.middle);
                    }
                }
                if (hitInfo.transform.name == "ZombieRoll")
                {
                    if (lastObject != hitInfo.transform)
                    {
                        lastObject = hitInfo.transform;
                        SpawnCrossHair(hitInfo, 1, HitPos.middle);
                    }
                }

                if (hitInfo.transform.name == "ramp")
                {
                    if (lastObject != hitInfo.transform)
                    {
                        lastObject = hitInfo.transform;
                        SpawnCrossHair(hitInfo, 3, HitPos.middle);
                    }
                }

                if (hitInfo.transform.name == "Boss")
                {
                    if (lastObject != hitInfo.transform)
                    {
                        lastObject = hitInfo.transform;
                        SpawnCrossHair(hitInfo, 2, HitPos.middle);
                    }
                }
            }
            else
            {
                // When the forward ray finds nothing, the pool is reset once and lastObject is
                // cleared. Later empty frames then do nothing until something is hit again.
                if (lastObject != null)
                {
                    lastObject = null;
                    if (laserPool != null)
                    {
                        LaserCastResetPool(0.0f);
                    }
                }
            }

            // Rocket Luncher is special case, the player can jump to look the barell
            if (PlayerController.instance.isJumping)
            {
                // Casts the first of three rays from the player's position along the forward axis
                // of the weapon's rayCast transform; rayCast2 and rayCast3 follow. A barrel counts
                // either as a "ramp" whose grandparent is "Barrel" or as a "BarellObject" whose
                // parent is "Barrel". The parent lookups run only after the name test passes,
                // because && short-circuits.
                if (Physics.Raycast(player.position, weaponManager.currentWeapon.rayCast.transform.forward, out hitDown90, this.range))
                {
                    if ((hitDown90.transform.name == "ramp" && hitDown90.transform.parent.parent.name == "Barrel") ||
                        (hitDown90.transform.name == "BarellObject" && hitDown90.transform.parent.name == "Barrel"))
                    {
                        if (lastObjectOnJumping != hitDown90.transform)
                        {
                            // The pool is reset before spawning, so a new jump target clears every
                            // marker, including forward-ray ones, and leaves one jump marker.
                            // lastObject is left as it was.
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown90.transform;
                            SpawnCrossHair(hitDown90, 4, HitPos.middle);
                        }
                    }


                    // A manhole zombie seen from the air is marked with type 5 regardless of
                    // sliding.
                    if (hitDown90.transform.name == "ZombieManhole")
                    {
                        if (lastObjectOnJumping != hitDown90.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown90.transform;
                            SpawnCrossHair(hitDown90, 5, HitPos.middle);
                        }
                    }
                }

                // Same barrel and manhole tests along rayCast2's forward axis. A later ray that
                // hits a different target resets the pool again and takes over the jump marker.
                if (Physics.Raycast(player.position, weaponManager.currentWeapon.rayCast2.transform.forward, out hitDown65, this.range))
                {
                    if ((hitDown65.transform.name == "ramp" && hitDown65.transform.parent.parent.name == "Barrel") ||
                        (hitDown65.transform.name == "BarellObject" && hitDown65.transform.parent.name == "Barrel"))
                    {
                        if (lastObjectOnJumping != hitDown65.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown65.transform;
                            SpawnCrossHair(hitDown65, 4, HitPos.middle);
                        }
                    }

                    if (hitDown65.transform.name == "ZombieManhole")
                    {
                        if (lastObjectOnJumping != hitDown65.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown65.transform;
                            SpawnCrossHair(hitDown65, 5, HitPos.middle);
                        }
                    }
                }

                // The third jump ray, along rayCast3's forward axis. If it hits a new target, its
                // marker is the one that remains for this frame.
                if (Physics.Raycast(player.position, weaponManager.currentWeapon.rayCast3.transform.forward, out hitDown30, this.range))
                {
                    if ((hitDown30.transform.name == "ramp" && hitDown30.transform.parent.parent.name == "Barrel") ||
                        (hitDown30.transform.name == "BarellObject" && hitDown30.transform.parent.name == "Barrel"))
                    {
                        if (lastObjectOnJumping != hitDown30.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown30.transform;
                            SpawnCrossHair(hitDown30, 4, HitPos.middle);
                        }
                    }

                    if (hitDown30.transform.name == "ZombieManhole")
                    {
                        if (lastObjectOnJumping != hitDown30.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown30.transform;
                            SpawnCrossHair(hitDown30, 5, HitPos.middle);
                        }
                    }
                }

                // Holds only when all three jump rays missed this frame. The jump target is then
                // forgotten and the pool reset; this repeats on every such jumping frame.
                if (hitDown30.transform == null && hitDown65.transform == null && hitDown90.transform == null)
                {
                    lastObjectOnJumping = null;
                    LaserCastResetPool(0.0f);
                }
                
            }

        }
        else if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.fourBarrels)
        {
            // Casts three parallel rays: the middle one from the player, and the right and left
            // ones offset by laneDistance. Each lane has its own lastObject field and crosshair
            // slot, so up to three markers can be shown at once.
            if (Physics.Raycast(player.position, player.forward, out hitInfo, this.range))
            {
                if (hitInfo.transform != null)
                {
                    if (hitInfo.transform.name == "Zombie")
                    {
                        if (lastObject != hitInfo.transform)
                        {
                            lastObject = hitInfo.transform;
                            SpawnCrossHair(hitInfo, 0, HitPos.middle);
                        }
                    }

                    // In this branch, manhole zombies are marked without the sliding requirement.
                    if (hitInfo.transform.name == "ZombieManhole")
                    {
                        if (lastObject != hitInfo.transform)
                        {
                            lastObject = hitInfo.transform;
                            SpawnCrossHair(hitInfo, 5, HitPos.middle);
                        }
                    }
                    // A ramp is marked only when its grandparent is named "Barrel". Type 3 places
                    // the marker at barrelPos.
                    if (hitInfo.transform.name == "ramp" && hitInfo.transform.parent.parent.name == "Barrel"
                        && hitInfo.transform.name != "BarellObject")
                    {
                        if (lastObject != hitInfo.transform)
                        {
                            lastObject = hitInfo.transform;
                            SpawnCrossHair(hitInfo, 3, HitPos.middle);
                        }
                    }

                    if (hitInfo.transform.name == "ZombieRoll")
                    {
                        if (lastObject != hitInfo.transform)
                        {
                            lastObject = hitInfo.transform;
                            SpawnCrossHair(hitInfo, 1, HitPos.middle);
                        }
                    }

                    if (hitInfo.transform.name == "Boss")
                    {
                        if (lastObject != hitInfo.transform)
                        {
                            lastObject = hitInfo.transform;
                            SpawnCrossHair(hitInfo, 2, HitPos.middle);
                        }
                    }


                }
            }
            else if (lastObject != null && currentMiddleCrossHair != null)
            {
                // On a middle miss, only the remembered target is forgotten. The marker stays on
                // its target, and the next hit on that same target spawns another marker.
                lastObject = null;
            }


            /* RIGHT RAYCAST */
            if (Physics.Raycast(player.position + (player.right * laneDistance), player.forward, out hitRight, this.range))
            {
                // Checks a hit on the right lane ray, which starts laneDistance units to the
                // player's right. With the player at (0,0,0) facing +z, it runs from (4,0,0) along
                // +z.
                if (hitRight.transform != null)
                {
                    // Uses the same name-to-type mapping as the middle ray, but writes into the
                    // right slot.
                    if (hitRight.transform.name == "Zombie")
                    {
                        if (lastObjectRight != hitRight.transform)
                        {
                            lastObjectRight = hitRight.transform;
                            SpawnCrossHair(hitRight, 0, HitPos.right);
                        }
                    }
                    if (hitRight.transform.name == "ZombieManhole")
                    {
                        if (lastObjectRight != hitRight.transform)
                        {
                            lastObjectRight = hitRight.transform;
                            SpawnCrossHair(hitRight, 5, HitPos.right);
                        }
                    }

                    if (hitRight.transform.name == "ramp" && hitRight.transform.parent.parent.name == "Barrel"
                        && hitRight.transform.name != "BarellObject")
                    {
                        if (lastObjectRight != hitRight.transform)
                        {
                            lastObjectRight = hitRight.transform;
                            SpawnCrossHair(hitRight, 3, HitPos.right);
                        }
                    }

                    if (hitRight.transform.name == "ZombieRoll")
                    {
                        if (lastObjectRight != hitRight.transform)
                        {
                            lastObjectRight = hitRight.transform;
                            SpawnCrossHair(hitRight, 1, HitPos.right);
                        }
                    }

                    if (hitRight.transform.name == "Boss")
                    {
                        if (lastObjectRight != hitRight.transform)
                        {
                            lastObjectRight = hitRight.transform;
                            SpawnCrossHair(hitRight, 2, HitPos.right);
                        }
                    }
                }
            }
            else if (lastObjectRight != null && currentRightCrossHair != null)
            {
                // A right-lane miss returns the right marker and any middle marker to the pool.
                // lastObject is not cleared, so the middle target is not re-marked until the
                // forward ray hits a different transform.
                lastObjectRight = null;
                if (currentRightCrossHair != null)
                {
                    laserPool.DestroyPool(currentRightCrossHair);

                    if(currentMiddleCrossHair != null)
                    {
                        laserPool.DestroyPool(currentMiddleCrossHair);
                    }
                }
            }


            

            /* LEFT RAYCAST */
            if (Physics.Raycast(player.position + (-player.right * laneDistance), player.forward, out hitLeft, this.range))
            {
                // Checks a hit on the left lane ray, which mirrors the right one from
                // -player.right * laneDistance. It fills the left slot and lastObjectLeft.
                if (hitLeft.transform != null)
                {
                    if (hitLeft.transform.name == "Zombie")
                    {
                        if (lastObjectLeft != hitLeft.transform)
                        {
                            lastObjectLeft = hitLeft.transform;
                            SpawnCrossHair(hitLeft,0, HitPos.left);
                        }
                    }

                    if (hitLeft.transform.name == "ZombieManhole")
                    {
                        if (lastObjectLeft != hitLeft.transform)
                        {
                            lastObjectLeft = hitLeft.transform;
                            SpawnCrossHair(hitLeft, 5, HitPos.left);
                        }
                    }

                    if (hitLeft.transform.name == "ramp" && hitLeft.transform.parent.parent.name == "Barrel"
                        && hitLeft.transform.name != "BarellObject")
                    {
                        if (lastObjectLeft != hitLeft.transform)
                        {
                            lastObjectLeft = hitLeft.transform;
                            SpawnCrossHair(hitLeft, 3, HitPos.left);
                        }
                    }

                    if (hitLeft.transform.name == "ZombieRoll")
                    {
                        if (lastObjectLeft != hitLeft.transform)
                        {
                            lastObjectLeft = hitLeft.transform;
                            SpawnCrossHair(hitLeft, 1, HitPos.left);
                        }
                    }

                    if (hitLeft.transform.name == "Boss")
                    {
                        if (lastObjectLeft != hitLeft.transform)
                        {
                            lastObjectLeft = hitLeft.transform;
                            SpawnCrossHair(hitLeft, 2, HitPos.left);
                        }
                    }
                }
            }
            else if (lastObjectLeft != null && currentLeftCrossHair != null)
            {
                // A left-lane miss mirrors the right-lane miss: the left marker and any middle
                // marker go back to the pool.
                lastObjectLeft = null;
                if (currentLeftCrossHair != null)
                {
                    laserPool.DestroyPool(currentLeftCrossHair);
                    if (currentMiddleCrossHair != null)
                    {
                        laserPool.DestroyPool(currentMiddleCrossHair);
                    }
                }
            }


            // spécial barrel on jump
            if (PlayerController.instance.isJumping)
            {
                // Jump rays here work exactly as in the classic branch, so a barrel or manhole
                // below the player gets a middle marker even while the lane rays run.
                if (Physics.Raycast(player.position, weaponManager.currentWeapon.rayCast.transform.forward, out hitDown90, this.range))
                {
                    if ((hitDown90.transform.name == "ramp" && hitDown90.transform.parent.parent.name == "Barrel") ||
                        (hitDown90.transform.name == "BarellObject" && hitDown90.transform.parent.name == "Barrel"))
                    {
                        if (lastObjectOnJumping != hitDown90.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown90.transform;
                            SpawnCrossHair(hitDown90, 4, HitPos.middle);
                        }
                    }


                    if (hitDown90.transform.name == "ZombieManhole")
                    {
                        if (lastObjectOnJumping != hitDown90.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown90.transform;
                            SpawnCrossHair(hitDown90, 5, HitPos.middle);
                        }
                    }
                }

                if (Physics.Raycast(player.position, weaponManager.currentWeapon.rayCast2.transform.forward, out hitDown65, this.range))
                {
                    if ((hitDown65.transform.name == "ramp" && hitDown65.transform.parent.parent.name == "Barrel") ||
                        (hitDown65.transform.name == "BarellObject" && hitDown65.transform.parent.name == "Barrel"))
                    {
                        if (lastObjectOnJumping != hitDown65.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown65.transform;
                            SpawnCrossHair(hitDown65, 4, HitPos.middle);
                        }
                    }

                    if (hitDown65.transform.name == "ZombieManhole")
                    {
                        if (lastObjectOnJumping != hitDown65.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown65.transform;
                            SpawnCrossHair(hitDown65, 5, HitPos.middle);
                        }
                    }
                }

                if (Physics.Raycast(player.position, weaponManager.currentWeapon.rayCast3.transform.forward, out hitDown30, this.range))
                {
                    if ((hitDown30.transform.name == "ramp" && hitDown30.transform.parent.parent.name == "Barrel") ||
                        (hitDown30.transform.name == "BarellObject" && hitDown30.transform.parent.name == "Barrel"))
                    {
                        if (lastObjectOnJumping != hitDown30.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown30.transform;
                            SpawnCrossHair(hitDown30, 4, HitPos.middle);
                        }
                    }

                    if (hitDown30.transform.name == "ZombieManhole")
                    {
                        if (lastObjectOnJumping != hitDown30.transform)
                        {
                            LaserCastResetPool(0.0f);
                            lastObjectOnJumping = hitDown30.transform;
                            SpawnCrossHair(hitDown30, 5, HitPos.middle);
                        }
                    }

                }

                // When all three jump rays miss, the pool is reset, which also drops the lane
                // markers spawned earlier this frame.
                if (hitDown30.transform == null && hitDown65.transform == null && hitDown90.transform == null)
                {
                    lastObjectOnJumping = null;
                    LaserCastResetPool(0.0f);
                }
            }

            /*
            * END RAYCAST FOR THE SLOW FOURBARREL
            */
        }
    }

    /// <summary>
    /// Spawns the cross hair.
    /// </summary>
    private void SpawnCrossHair(RaycastHit hitinf, int type,HitPos hitpos = HitPos.middle)
    {
      
        /* MIDDLE CROSS HAIR */
        if (hitpos == HitPos.middle)
        {
            // Takes a marker from the pool at the target's position and rotation, then parents it
            // so it follows the target. The slot's earlier reference is overwritten. The first
            // child is switched on in case the pooled object came back with it off.
            currentMiddleCrossHair = laserPool.InstantiatePool(hitinf.transform.position, hitinf.transform.rotation);
            currentMiddleCrossHair.transform.parent = hitinf.transform;
            if (!currentMiddleCrossHair.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                currentMiddleCrossHair.transform.GetChild(0).gameObject.SetActive(true);
            }
        }





        /* LEFT CROSS HAIR */
        if (hitpos == HitPos.left)
        {
            // Left slot: same pooling and parenting, stored in currentLeftCrossHair.
            currentLeftCrossHair = laserPool.InstantiatePool(hitinf.transform.position, hitinf.transform.rotation);
            currentLeftCrossHair.transform.parent = hitinf.transform;
            if (!currentLeftCrossHair.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                currentLeftCrossHair.transform.GetChild(0).gameObject.SetActive(true);
            }
        }




        /* RIGHT CROSS HAIR */
        if (hitpos == HitPos.right)
        {
            // Right slot: same pooling and parenting, stored in currentRightCrossHair.
            currentRightCrossHair = laserPool.InstantiatePool(hitinf.transform.position, hitinf.transform.rotation);
            currentRightCrossHair.transform.parent = hitinf.transform;
            if (!currentRightCrossHair.transform.GetChild(0).gameObject.activeInHierarchy)
            {
                currentRightCrossHair.transform.GetChild(0).gameObject.SetActive(true);
            }
        }



        // Set the crosshair position to match the transform of the raycast target
        if (type == 0) //Zombie
        {
            // The type number decides the local offset. For example, with zombiePos (0, 2.3, 1.7)
            // on an unscaled zombie at (0, 0, 20) facing +z, the marker ends up at (0, 2.3, 21.7).
            if (currentMiddleCrossHair != null && hitpos == HitPos.middle)
            {
                if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper)
                {
                    currentMiddleCrossHair.transform.localPosition = zombiePosSniper;
                }
                else
                {
                    currentMiddleCrossHair.transform.localPosition = zombiePos;
                }
            }
            else if(currentRightCrossHair != null && hitpos == HitPos.right)
            {
                if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper)
                {
                    currentRightCrossHair.transform.localPosition = zombiePosSniper;
                }
                else
                {
                    currentRightCrossHair.transform.localPosition = zombiePos;
                }
            }
            else if (currentLeftCrossHair != null && hitpos == HitPos.left)
            {
                if (Singleton<WeaponManager>.Instance.currentWeapon.type == WeaponType.sniper)
                {
                    currentLeftCrossHair.transform.localPosition = zombiePosSniper;
                }
                else
                {
                    currentLeftCrossHair.transform.localPosition = zombiePos;
                }
            }

        }
        else if (type == 1) // Fat Zombie
        {
            // Fat zombies get a higher offset placed behind the pivot, at local z -2.0.
            if (currentMiddleCrossHair != null && hitpos == HitPos.middle)
            {
                currentMiddleCrossHair.transform.localPosition = fatZombiePos;
            }
            else if (currentRightCrossHair != null && hitpos == HitPos.right)
            {
                currentRightCrossHair.transform.localPosition = fatZombiePos;
            }
            else if (currentLeftCrossHair != null && hitpos == HitPos.left)
            {
                currentLeftCrossHair.transform.localPosition = fatZombiePos;
            }
        }
        else if (type == 2) // Boss
        {
            // Boss offsets depend on the active boss type and go to the crosshair of the slot hit.
            GameObject crossHair = hitpos == HitPos.right ? currentRightCrossHair : hitpos == HitPos.left ? currentLeftCrossHair : currentMiddleCrossHair;
            // The viking boss gets the highest offset and the one furthest back. The other bosses
            // sit near (0, 3.5 to 3.7, -1.5 to -1.6).
            if (FinalBossController.action.currentBoss == BossPaternData.BossType.viking)
            {
                crossHair.transform.localPosition = new Vector3(0.0f, 6.3f, -5.6f);
            }
            else if(FinalBossController.action.currentBoss == BossPaternData.BossType.victoria)
            {
                crossHair.transform.localPosition = new Vector3(0.0f, 3.5f, -1.5f);
            }
            else
            {
                crossHair.transform.localPosition = new Vector3(0.0f, 3.7f, -1.6f);
            }
            
        }
        // This is an "if" rather than "else if", but the type values differ, so only one type
        // block runs per call.
        if (type == 3) // Ramp for NightSight
        {
            if (currentMiddleCrossHair != null && hitpos == HitPos.middle)
            {
                currentMiddleCrossHair.transform.localPosition = barrelPos;
            }
            else if (currentRightCrossHair != null && hitpos == HitPos.right)
            {
                currentRightCrossHair.transform.localPosition = barrelPos;
            }
            else if (currentLeftCrossHair != null && hitpos == HitPos.left)
            {
                currentLeftCrossHair.transform.localPosition = barrelPos;
            }
        }

        // Applies only to the middle slot. The marker is lifted 1.3 units above the barrel's pivot
        // and tilted 90 degrees about its local x axis.
        if (type == 4) //Barrell for the bazooka
        {
            if (currentMiddleCrossHair != null && hitpos == HitPos.middle)
            {
                currentMiddleCrossHair.transform.localPosition = new Vector3(0.0f, 1.3f, 0.0f);
                currentMiddleCrossHair.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
            }          
        }
        // The manhole offset is shared by all three slots and by both the forward and jump rays.
        if (type == 5) // ManHole
        {
            if (currentMiddleCrossHair != null && hitpos == HitPos.middle)
            {
                currentMiddleCrossHair.transform.localPosition = zombieManHole;
            }
            else if (currentRightCrossHair != null && hitpos == HitPos.right)
            {
                currentRightCrossHair.transform.localPosition = zombieManHole;
            }
            else if (currentLeftCrossHair != null && hitpos == HitPos.left)
            {
                currentLeftCrossHair.transform.localPosition = zombieManHole;
            }
        }
    }

    /// <summary>
    /// Laser cast reset pool and set the layer to default
    /// </summary>
    public void LaserCastResetPool(float delay = 0)
    {
        // A positive delay pauses the sniper branch until ResumeRaycast runs that many seconds
        // later. Every call in this class passes 0, so none of them pause. Invoke finds the method
        // by its name string, so renaming ResumeRaycast would silently stop the resume.
        if (delay > 0.0f) 
        {
            canRaycast = false;
            Invoke("ResumeRaycast", delay);
        }
        // Calls ResetPool on the pool as a whole rather than DestroyPool on one marker. This is
        // why a reset from any ray clears the markers of every slot.
        laserPool.ResetPool();
        // Runs after the pool reset and empties tmpZombies, so the sniper can mark those targets
        // again.
        ResetLayers();
    }   
    
    /// <summary>
    /// Called only through Invoke by name, after the delay given to LaserCastResetPool.
    /// </summary>
    void ResumeRaycast()
    {
        canRaycast = true;
    }

    void ResetLayers()
    {
        // Every listed target is set to layer 0, whatever its layer was before marking. Entries
        // whose objects have been destroyed compare equal to null under Unity and are skipped.
        for (int i = 0; i < tmpZombies.Count; i++)
        {
            if(tmpZombies[i] != null)
            {
                tmpZombies[i].gameObject.layer = 0; // Default layer
            }
        }

        // Emptying the list lets the sniper's Contains check accept these targets again on the
        // next hit.
        tmpZombies.Clear();
    }
}
