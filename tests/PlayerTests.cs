/*
 * Drives freshly built games through text commands and checks the player, weapons, skills, enemies
 * and camera afterwards. Play builds a game with or without the gun and passes its commands to Do,
 * which feeds them to Game.Command in order. Tests call Do again to go on with the same game
 * between assertions. Checks read state straight from the game's objects and from the static
 * Engine.All, so the assembly attribute below runs the tests one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// J1-J9, J15, J16 on the example's scene, driven by the example's own commands.
public class PlayerTests
{
    /// <summary>
    /// Each call builds a new game, so every test starts from the same scene; gun set to true gives
    /// the bullet path the gun tests rely on.
    /// </summary>
    internal static Game Play(bool gun, params string[] commands)
    {
        var game = Game.Build(gun);
        Do(game, commands);
        return game;
    }

    internal static void Do(Game game, params string[] commands)
    {
        foreach (var command in commands)
        {
            // The command text is also the failure message, so a command that Command returns
            // false for fails the test and names itself.
            Assert.True(game.Command(command), command);
        }
    }

    /// <summary>
    /// Counts the entries in played that are the _acslash clip, which is the number of sword
    /// slashes started so far.
    /// </summary>
    static int Slashes(Game game) => game.Player._as.played.Count(clip => clip == game.Player._acslash);

    [Fact]
    public void Move_and_aim_turns_sword_and_player()
    {
        // Aiming left with mouse -5 0 gives rotation y 180 and a sword angle of 140; aiming right
        // later gives identity rotation and 40.
        var game = Play(false, "move 1 0", "mouse -5 0", "run 10");
        Assert.Equal(0.1f, game.Player.transform.position.x, 3);
        Assert.True(game.Player.anim.bools["walking"]);
        Assert.Equal(180, game.Player.transform.rotation.y);
        Assert.Equal(140, game.Player.swordSprite.eulerAngles.z, 1);

        Do(game, "move 0 0", "mouse 5 0", "run 1");
        Assert.False(game.Player.anim.bools["walking"]);
        Assert.Equal(Quaternion.identity, game.Player.transform.rotation);
        Assert.Equal(40, game.Player.swordSprite.eulerAngles.z, 1);
    }

    [Fact]
    public void Sword_slash_hurts_enemy()
    {
        var game = Play(false, "mouse 5 0", "fire on", "run 40");
        Assert.Equal(1, Slashes(game));
        Assert.Contains("att", game.Player._swAnim.triggers);
        // One slash leaves the enemy bar at 0.9, the baseline the damage-skill test compares
        // against.
        Assert.Equal(0.9f, game.Enemy.fill.fillAmount, 3);
    }

    [Fact]
    public void Second_click_inside_attackspeed_spawns_nothing()
    {
        // Fire stays on after the second press, so no second slash shows within ten runs, but one
        // does appear twelve runs later, once attackspeed has elapsed.
        var game = Play(false, "fire on", "run 22", "fire off", "run 1", "fire on", "run 10");
        Assert.Equal(1, Slashes(game));
        Do(game, "run 12");
        Assert.Equal(2, Slashes(game));
    }

    [Fact]
    public void Gun_bullet_hurts_enemy()
    {
        var game = Play(true, "mouse 5 0", "fire on", "run 22");
        Assert.Equal(Quaternion.identity, game.Player.transform.rotation);
        Assert.Single(Engine.All<Bullet>());
        Do(game, "run 10");
        // One bullet hit leaves the bar at 0.8, twice the 0.1 a slash takes.
        Assert.Equal(0.8f, game.Enemy.fill.fillAmount, 3);
    }

    [Fact]
    public void Bullet_is_gone_after_its_destroyTime()
    {
        // The bullet still exists 45 runs after fire off and is gone ten runs later, which
        // brackets its destroyTime.
        var game = Play(true, "mouse 0 5", "fire on", "run 22", "fire off", "run 45");
        Assert.Single(Engine.All<Bullet>());
        Do(game, "run 10");
        Assert.Empty(Engine.All<Bullet>());
    }

    [Fact]
    public void Enemy_contact_hurts_player()
    {
        var game = Play(false, "run 110");
        // 110 runs of contact take 20 HP, and the bar reads 80 out of 100 as 0.8.
        Assert.Equal(80, game.Player.currentHP);
        Assert.Equal(0.8f, game.Player.healthBar.fillAmount, 3);
    }

    [Fact]
    public void Player_death_shows_defeat_panels()
    {
        var game = Play(false, "run 1");
        game.Player.TakeDamage(100);
        Assert.False(game.Player.gameObject.activeSelf);
        Assert.True(game.Player.DeadUI.activeSelf);
        Assert.True(game.Player.thongBaoThuaUI.activeSelf);
    }

    [Fact]
    public void Heal_skill_adds_ten_and_fills_cooldown()
    {
        // HP reaches 110, so healing is not capped at the starting 100.
        var game = Play(false, "run 1", "key 1", "run 1");
        Assert.Equal(110, game.Player.currentHP);
        Assert.True(game.Player.HpPlusCD.fillAmount > 0.99f);
    }

    [Fact]
    public void Heal_skill_heals_once_per_cooldown()
    {
        var game = Play(false, "run 1", "key 1", "run 1", "key 1", "run 1");
        Assert.Equal(110, game.Player.currentHP);
        Do(game, "run 100100");
        // Enemies may hurt the player during the long run, so the heal is checked against HP read
        // just before the key rather than a fixed value.
        var hp = game.Player.currentHP;
        Do(game, "key 1", "run 1");
        Assert.Equal(hp + 10, game.Player.currentHP);
    }

    [Fact]
    public void Skills_two_and_three_wait_for_their_boss()
    {
        // Until a boss is hurt, keys 2 and 3 leave attackspeed at 0.4, damage at 5 and both panels
        // hidden.
        var game = Play(false, "run 1", "key 2", "run 1", "key 3", "run 1");
        Assert.Equal(0.4f, game.Player.MyCurrentDamage.attackspeed);
        Assert.Equal(5, game.Player.MyCurrentDamage.damage);
        Assert.False(game.Player.Atk_Spd_Plus.activeSelf);
        Assert.False(game.Player.Atk_Plus.activeSelf);
    }

    [Fact]
    public void Attack_speed_skill_after_Boss_Zombie()
    {
        var game = Play(false, "run 1");
        // Once Boss Zombie is hurt, skill 2 halves attackspeed from 0.4 to 0.2 for between 96 and
        // 106 runs after the key.
        game.BossZombie.TakeDamage(50);
        Do(game, "run 1");
        Assert.True(game.Player.Atk_Spd_Plus.activeSelf);
        Do(game, "key 2", "run 1");
        Assert.Equal(0.2f, game.Player.MyCurrentDamage.attackspeed);
        Assert.True(game.Player.AtkSpdCD.fillAmount > 0.99f);
        Do(game, "run 95");
        Assert.Equal(0.2f, game.Player.MyCurrentDamage.attackspeed);
        Do(game, "run 10");
        Assert.Equal(0.4f, game.Player.MyCurrentDamage.attackspeed);
    }

    [Fact]
    public void Damage_skill_after_Boss_Fire()
    {
        var game = Play(false, "run 1");
        game.BossFire.TakeDamage(50);
        Do(game, "run 1", "key 3", "mouse 5 0", "fire on", "run 40", "fire off");
        Assert.True(game.Player.Atk_Plus.activeSelf);
        // With skill 3 on, 40 runs of slashing leave the enemy at 0.6 instead of 0.9.
        Assert.Equal(0.6f, game.Enemy.fill.fillAmount, 3);
        Do(game, "run 120");
        Assert.Equal(5, game.Player.MyCurrentDamage.damage);
    }

    [Fact]
    public void Enemies_chase_inside_lineOfSite()
    {
        var game = Play(false, "run 50");
        Assert.Equal(2, game.Enemy.transform.position.x, 3);
        Assert.Equal(-3, game.Pig.transform.position.y, 3);
        Assert.True(game.Pig.anim.bools["run"]);
    }

    [Fact]
    public void Enemy_outside_lineOfSite_stays()
    {
        var game = Play(false, "run 50");
        Assert.Equal(new Vector2(8, 8), (Vector2)game.BossZombie.transform.position);
        Assert.False(game.BossZombie.anim.bools["run"]);
    }

    [Fact]
    public void Pig_blows_up_on_the_player()
    {
        var game = Play(false, "run 160");
        Assert.False(game.Pig.gameObject.activeSelf);
        // The expected HP takes two hits, 20 and 40, off the starting 100.
        Assert.Equal(100 - 20 - 40, game.Player.currentHP);
    }

    [Fact]
    public void Enemies_show_hits_and_explode()
    {
        var game = Play(false, "run 1");
        game.Enemy.TakeDamage(10);
        game.Pig.TakeDamage(10);
        game.Monster.TakeDamage(10);
        // The same 10 damage moves Pig's bar half as far as Enemy's and Monster's, so each bar is
        // scaled by its own enemy's health.
        Assert.Equal(new[] { 0.8f, 0.9f, 0.8f }, new[] { game.Enemy.fill, game.Pig.fill, game.Monster.fill }.Select(f => f.fillAmount));
        game.Enemy.TakeDamage(100);
        game.Pig.TakeDamage(100);
        game.Monster.TakeDamage(100);
        Do(game, "run 1");
        Assert.All(new MonoBehaviour[] { game.Enemy, game.Pig, game.Monster }, e => Assert.False(e.gameObject.activeSelf));
        // One Explosion(Clone) appears per killed enemy, and all three are gone within 18 more
        // runs.
        Assert.Equal(3, Engine.All<Animator>().Count(a => a.gameObject.name == "Explosion(Clone)"));
        Do(game, "run 18");
        Assert.DoesNotContain(Engine.All<Animator>(), a => a.gameObject.name == "Explosion(Clone)");
    }

    [Fact]
    public void Camera_follows_player_and_kicks_on_attack()
    {
        var game = Play(false, "move 1 0", "run 20");
        var camera = game.Camera.transform.position;
        Assert.Equal(game.Player.transform.position.x, camera.x, 3);
        Assert.Equal(-10, camera.z);
        Do(game, "mouse 5 0", "fire on", "run 3");
        // Three runs after a rightward attack the camera sits 1.5 behind the player in x, and it
        // is back on the player five runs later.
        Assert.Equal(game.Player.transform.position.x - 1.5f, game.Camera.transform.position.x, 3);
        Do(game, "run 5");
        Assert.Equal(game.Player.transform.position.x, game.Camera.transform.position.x, 3);
    }
}
