/*
 * Plays the same games in a room and checks monster targeting, the escape menu, leaving, winning
 * and the quit notice against a players table. Games come from the imported Play and Do. Row reads
 * the current player's money, wins and losses, so tests can compare the row before and after an
 * action.
 */
using MySqlConnector;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayerTests;

// J10-J14 on the example's scene, against the MariaDB that .ci/run starts.
public class RoomTests
{
    /// <summary>
    /// Each read opens its own connection and returns the row for PlayerInfo.Instance.ID. If no row
    /// matches, Read returns false and GetInt32 throws, which fails the test.
    /// </summary>
    static (int money, int wins, int losses) Row()
    {
        using (var connection = new MySqlConnection(DangNhap.Instance.connectionString))
        {
            connection.Open();
            var reader = new MySqlCommand("SELECT AmountMoney, wins, losses FROM players WHERE ID = " + PlayerInfo.Instance.ID, connection).ExecuteReader();
            reader.Read();
            return (reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2));
        }
    }

    [Fact]
    public void Monster_chases_a_room_player()
    {
        var game = Play(false, "run 50");
        Assert.Equal(-8, game.Monster.transform.position.x, 3);
    }

    [Fact]
    public void Monster_takes_the_nearest_player()
    {
        var game = Play(false);
        // Player3 and the player share x -7, at y 3 and -2, and after 25 runs the monster stands
        // at x -7, y -0.5.
        game.Player3.position = new Vector3(-7, 3);
        game.Player.transform.position = new Vector3(-7, -2);
        Do(game, "run 25");
        Assert.Equal(-7, game.Monster.transform.position.x, 3);
        Assert.Equal(-0.5f, game.Monster.transform.position.y, 3);
    }

    [Fact]
    public void Escape_opens_and_closes_the_room_menu()
    {
        var game = Play(false, "run 1", "key Escape", "run 1");
        Assert.True(game.Menu.RoiPhongUI.activeSelf);
        Do(game, "key Escape", "run 1");
        Assert.False(game.Menu.RoiPhongUI.activeSelf);
    }

    [Fact]
    public void Leaving_the_room_records_a_loss()
    {
        var game = Play(false, "run 1");
        var before = Row();
        Do(game, "leave", "run 1");
        Assert.Equal(before.losses + 1, Row().losses);
        // Assert.False on a Unity object uses its bool conversion, which is false once the object
        // is destroyed or null.
        Assert.False(RoomManager.Instance);
        Assert.True(KhoiChay.CheckWinOrLose);
        Assert.False(PhotonNetwork.InRoom);
        Assert.Equal("Main", Engine.loadedScene);
    }

    [Fact]
    public void Leaving_after_a_win_records_no_loss()
    {
        var game = Play(false, "run 1");
        var before = Row();
        Do(game, "leavewin", "run 1");
        // Unlike leave, leavewin keeps the whole row unchanged and sets CheckWinOrLose to false.
        Assert.Equal(before, Row());
        Assert.False(RoomManager.Instance);
        Assert.False(KhoiChay.CheckWinOrLose);
        Assert.Equal("Main", Engine.loadedScene);
    }

    [Fact]
    public void Last_player_wins_once()
    {
        var game = Play(false, "run 1", "quit Player2", "run 1");
        // The row is read after Player2 quits, so the comparison covers only what Player3's quit
        // adds: 3 money and exactly one win across all 50 runs.
        var before = Row();
        Assert.False(game.Menu.ChienThangUI.activeSelf);
        Do(game, "quit Player3", "run 50");
        Assert.True(game.Menu.ChienThangUI.activeSelf);
        Assert.Equal("3 đ", game.Menu.txtMoney.text);
        Assert.Equal((before.money + 3, before.wins + 1, before.losses), Row());
    }

    [Fact]
    public void Quitting_player_is_noticed_in_red()
    {
        var game = Play(false, "run 1", "quit Player2");
        // Exactly one Text may sit under BoardNofi, and it carries the quitting player's name in
        // red.
        var notice = Assert.Single(Engine.All<Text>(), t => t.transform.parent == game.Menu.BoardNofi.transform);
        Assert.Equal("Player2 bị đánh bại", notice.text);
        Assert.Equal(Color.red, notice.color);
    }
}
