// One test a job, through the scene that the start builds; the engine's scene is static, so the
// tests run one at a time.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance of this class for each test, so every test starts from the scene that
/// its own World.Build call produces.
/// </summary>
public class JobTests {
    World world = World.Build();

    /// <summary>
    /// Passes when actual lies within tolerance of expected on either side; the default of 0.001
    /// absorbs float rounding from frame-by-frame updates.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 1e-3f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    /// <summary>
    /// Converts a radian result from Atan2 or Asin into degrees for the assertions; for example,
    /// π/6 becomes 30.
    /// </summary>
    static float Degrees(double radians)
    {
        return (float)(radians * 180 / System.Math.PI);
    }

    [Fact]
    public void PlayersAreSetUpAsLocalAndRemote()
    {
        world.Run("1");
        // Checks both players with the same assertions: the local player has ID 1 and the remote
        // has ID 2, and each starts with 100 HP.
        foreach (var (player, id, local) in new[] { (world.local, 1, true), (world.remote, 2, false) })
        {
            Assert.Equal(id, player.getPlayerID);
            Assert.Equal(100, player.getCurrentHP);
            Assert.Equal(local, player.GetComponentInChildren<Camera>().enabled && player.playerUICamera.enabled);
            Assert.Equal(local, player.GetComponent<playerMove>().enabled && player.GetComponentInChildren<playerLook>().enabled);
            Assert.Equal(local, player.GetComponentInChildren<gunController>().enabled && player.clientGUI.activeSelf);
            // The local player's own mesh and marker are hidden, while the remote player's are
            // shown.
            Assert.Equal(!local, player.GetComponentInChildren<MeshRenderer>().enabled && player.visualMarker.activeSelf);
        }
    }

    [Fact]
    public void MoveWalksAlongTheBodySprintsAndSlowsWhileAiming()
    {
        // Turning the body 90 degrees first makes forward point along +x, so all later walking
        // should show up on x and leave z at zero.
        world.Run("1 MouseX=90");
        world.Run("60 Vertical=1");
        Near(5, world.local.transform.position.x);
        world.Run("60 Vertical=1 LeftShift");
        // Sprinting for the same 60 frames adds 7.5 on top of the walk's 5, which is 1.5 times
        // walking speed.
        Near(12.5f, world.local.transform.position.x);
        world.Run("1 Mouse1");
        world.Run("60 Vertical=1 LeftShift Mouse1");
        // Aiming while sprinting adds only 3.75, half of the sprint distance.
        Near(16.25f, world.local.transform.position.x);
        Near(0, world.local.transform.position.z);
    }

    [Fact]
    public void JumpLandsAndIsNotRepeatedInTheAir()
    {
        world.Run("1 Space");
        world.Run("21");
        // Records the height 22 frames after a single jump, as the baseline for the rebuilt world
        // below.
        float once = world.local.transform.position.y;
        Assert.True(once > 0);
        // Rebuilds the scene so the second jump starts from the same ground state as the first.
        world = World.Build();
        world.Run("1 Space");
        world.Run("10");
        world.Run("1 Space");
        world.Run("10");
        // A second Space press mid-air, still 22 frames in total, gives the same height, so the
        // press in the air was ignored.
        Assert.Equal(once, world.local.transform.position.y);
        world.Run("60");
        // After the landing, Space works again.
        Assert.Equal(0, world.local.transform.position.y);
        world.Run("1 Space");
        Assert.True(world.local.transform.position.y > 0);
    }

    [Fact]
    public void LookTurnsTheBodyAndPitchesTheCameraUpToTheLimit()
    {
        Transform body = world.local.transform, eye = world.local.GetComponentInChildren<Camera>().transform;
        world.Run("1 MouseX=30");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        world.Run("90 MouseY=1");
        // Atan2 of forward x over z gives the yaw: forward (sin 30°, 0, cos 30°) gives 30.
        Near(30, Degrees(System.Math.Atan2(body.forward.x, body.forward.z)));
        Near(0, body.forward.y);
        // Ninety frames of upward input stop at 60 degrees of pitch, which is the limit.
        Near(60, Degrees(System.Math.Asin(eye.forward.y)), 0.01f);
        // A turn past the limit goes as far as the limit, so the pitch stays where it is tracked.
        world.Run("2 MouseY=-70");
        Near(-60, Degrees(System.Math.Asin(eye.forward.y)), 0.01f);
        world.Run("1 MouseY=60");
        // Coming back to zero from -60 with +60 shows that the stored pitch was held at -60, not
        // pushed on toward -200.
        Near(0, Degrees(System.Math.Asin(eye.forward.y)), 0.01f);
    }

    [Fact]
    public void AimMovesTheGunAndZoomsThenReturns()
    {
        gunController gun = world.local.GetComponentInChildren<gunController>();
        Camera main = world.local.GetComponentInChildren<Camera>(), ui = world.local.playerUICamera;
        world.Run("300 Mouse1");
        // Holding aim long enough brings the gun onto its aim marker and narrows both cameras to
        // 30 degrees together.
        Near(0, Vector3.Distance(gun.transform.position, gun.aimMarker.position));
        Near(30, main.fieldOfView, 0.01f);
        Near(30, ui.fieldOfView, 0.01f);
        world.Run("300");
        // Releasing aim returns the gun to its side marker and widens both cameras back to 60.
        Near(0, Vector3.Distance(gun.transform.position, gun.sideMarker.position));
        Near(60, main.fieldOfView, 0.01f);
        Near(60, ui.fieldOfView, 0.01f);
    }

    [Fact]
    public void FireShootsFromBarrelZeroOncePerChargeTime()
    {
        Vector3 barrel = world.local.gunBarrelsTransform[0].position;
        world.Run("1 Mouse0");
        // One press creates exactly one projectile, tagged with the shooter's ID 1, and one flare,
        // both at barrel 0.
        baseProjectileBehavior shot = GameObject.FindObjectsOfType<baseProjectileBehavior>().Single();
        Assert.Equal(1, shot.shootByPlayerID);
        Near(0, Vector3.Distance(barrel, shot.transform.position));
        Near(0, Vector3.Distance(barrel, GameObject.FindObjectsOfType<flareBehavior>().Single().transform.position));
        world.Run("59 Mouse0");
        // After 60 frames of holding fire, the first flare is gone and no second shot has fired
        // yet.
        Assert.Equal(0, World.Count<flareBehavior>());
        world.Run("3 Mouse0");
        // A second shot fires within the next 3 frames, so the charge time falls between 60 and 63
        // frames.
        Assert.Equal(1, World.Count<flareBehavior>());
    }

    [Fact]
    public void ProjectileHurtsMobsAndOtherPlayersButNotItsShooter()
    {
        world.Run("1 Mouse0");
        world.Run("40");
        // A straight shot hits the remote player for 10 damage.
        Assert.Equal(90, world.remote.getCurrentHP);
        world.Run("1 MouseX=-90");
        world.Run("30 Mouse0");
        world.Run("30");
        // After turning left toward the giant, one hit takes 10 of its 200 HP.
        Assert.Equal(190, world.giant.getMobHp);
        GameObject prefab = world.local.projectilesPrefabs[0];
        // Spawns a projectile behind the local player, aimed along +z and tagged with ID 1, so its
        // path crosses its own shooter before it reaches the remote player.
        Object.Instantiate(prefab, new Vector3(0, 1, -3), Quaternion.identity).GetComponent<baseProjectileBehavior>().shootByPlayerID = 1;
        world.Run("30");
        Assert.Equal(80, world.remote.getCurrentHP);
        // The remote player loses another 10, but the shooter is untouched.
        Assert.Equal(100, world.local.getCurrentHP);
        Object.Instantiate(prefab, new Vector3(0, 1, -3), Quaternion.Euler(0, 180, 0));
        world.Run("170");
        // A projectile aimed away from everyone still exists at 170 frames and is gone by 190,
        // which bounds its lifetime.
        Assert.Equal(1, World.Count<baseProjectileBehavior>());
        world.Run("20");
        Assert.Equal(0, World.Count<baseProjectileBehavior>());
    }

    [Fact]
    public void MobTakesDamageAndTheServerDestroysItAtZero()
    {
        MobController wolf = world.wolf;
        Assert.Equal(50, wolf.getMobHp);
        wolf.TakeDamage(20);
        world.Run("1");
        // Damage shows up after a frame, and the wolf survives with 30 HP.
        Assert.Equal(30, wolf.getMobHp);
        Assert.True(wolf);
        wolf.TakeDamage(30);
        world.Run("1");
        // Unity's bool conversion of a destroyed object gives false, so this shows the wolf was
        // destroyed once its HP reached zero.
        Assert.False(wolf);
    }

    [Fact]
    public void HudShowsHpAndTheTargetInSight()
    {
        GUISystem hud = world.local.clientGUI.GetComponent<GUISystem>();
        LineRenderer line = hud.GetComponentInChildren<LineRenderer>();
        world.Run("1");
        Assert.Equal("100", hud.playerHP.text);
        // At the start the remote player is in sight, so the target panel shows its name and its
        // current and maximum HP.
        Assert.Equal(("PlayerID2", "100/100"), (hud.targetName.text, hud.targetCurrentMaxHP.text));
        Assert.True(line.enabled);
        // The line's second point ends on the remote player's visual marker.
        Near(0, Vector3.Distance(world.remote.visualMarker.transform.position, line.GetPosition(1)));
        world.Run("1 MouseX=-90");
        Assert.Equal(("Giant", "200/200"), (hud.targetName.text, hud.targetCurrentMaxHP.text));
        // Nothing in sight, then the wolf, whose panel is hidden at 25.
        foreach (string turn in new[] { "1 MouseX=-90", "1 MouseX=-90" })
        {
            world.Run(turn);
            Assert.False(hud.infoTarget.activeSelf || line.enabled);
        }
    }

    [Fact]
    public void PanelsFaceTheLocalPlayerScaleWithRangeAndHideBeyondIt()
    {
        Transform panel = world.wolf.GetComponentInChildren<onObjUI>().transform, eye = world.local.playerUICamera.transform;
        float rise = panel.position.y - eye.position.y;
        // Moves the player along x so that, with the panel's height above the eye, the straight
        // distance is 10; for a rise of 6, the player stands 8 away.
        world.local.transform.position = new Vector3(panel.position.x - (float)System.Math.Sqrt(100 - rise * rise), 0, 0);
        world.Run("2");
        Near(0, Vector3.Distance(panel.forward, (eye.position - panel.position).normalized));
        // At a distance of 10 the panel scales to 1.5.
        Near(1.5f, panel.localScale.x);
        Near(1.5f, panel.localScale.y);
        Assert.True(panel.GetComponent<Canvas>().enabled && world.giant.GetComponentInChildren<Canvas>().enabled);
        world.local.transform.position = Vector3.zero;
        world.Run("1");
        // Back at the origin, the wolf's panel is beyond range and its canvas is turned off.
        Assert.False(panel.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void SkyBlendsItsBorderAndMorphsBetweenMaps()
    {
        int n = 20;
        // The sky mesh is read as a 20 by 20 grid of vertex heights, stored row by row.
        float[] first = world.sky.mesh.vertices.Select(v => v.y).ToArray();
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n; j++)
            {
                if (i == 0 || j == 0 || i == n - 1 || j == n - 1)
                {
                    Assert.InRange(first[i * n + j], -20, 20);
                    continue;
                }
                // Each interior height must be the average of two smoothstep blends, one between
                // the two ends of its row and one between the two ends of its column.
                float row = Smooth(1 - j / (float)n) * first[i * n] + Smooth(j / (float)n) * first[i * n + n - 1];
                float column = Smooth(1 - i / (float)n) * first[j] + Smooth(i / (float)n) * first[(n - 1) * n + j];
                Near((row + column) / 2, first[i * n + j]);
            }
        }
        world.Run("120");
        float[] half = world.sky.mesh.vertices.Select(v => v.y).ToArray();
        world.Run("120");
        float[] next = world.sky.mesh.vertices.Select(v => v.y).ToArray();
        // After 240 frames the sky has reached a different map.
        Assert.NotEqual(first, next);
        // At 120 frames each height lies halfway between the start and end maps, so the morph is
        // linear in time.
        for (int k = 0; k < n * n; k++) Near((first[k] + next[k]) / 2, half[k], 0.01f);
    }

    /// <summary>
    /// Smoothstep: 0 gives 0, 0.5 gives 0.5 and 1 gives 1, with a flat slope at both ends.
    /// </summary>
    static float Smooth(float t)
    {
        return 3 * t * t - 2 * t * t * t;
    }

    [Fact]
    public void FlareIsDestroyedOnceItsParticlesHaveDied()
    {
        GameObject flare = Object.Instantiate(world.local.gunFireEffects[0], Vector3.zero, Quaternion.identity);
        world.Run("29");
        Assert.True(flare);
        world.Run("2");
        // The flare still exists after 29 frames and is gone by 31.
        Assert.False(flare);
    }
}
