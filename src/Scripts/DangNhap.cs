/*
 * Adds to a player's money, or to their win and loss counts, in the MySQL players table, opening
 * one connection per update. Both methods are coroutines that finish all their work on the first
 * step and then end. Awake publishes the instance through Instance.
 */
using System.Collections;
using MySqlConnector;
using UnityEngine;

public class DangNhap : MonoBehaviour
{
    public static DangNhap Instance;
    public string connectionString = "Server=localhost;Database=game;User ID=game;Password=game";

    void Awake()
    {
        Instance = this;
    }

    //Cong tien vao AmountMoney
    public IEnumerator UpdateMoney(int id, string money)
    {
        // int.Parse throws FormatException when money is not an integer.
        Execute("UPDATE players SET AmountMoney = AmountMoney + @value WHERE ID = @id", id, int.Parse(money));
        yield break;
    }

    //1: thang, 0: thua
    public IEnumerator UpdateWinOrLose(int id, int win)
    {
        // With win 1 the row gains one win and no loss; with 0 it gains one loss.
        Execute("UPDATE players SET wins = wins + @value, losses = losses + 1 - @value WHERE ID = @id", id, win);
        yield break;
    }

    void Execute(string sql, int id, int value)
    {
        using (var connection = new MySqlConnection(connectionString))
        {
            connection.Open();
            var command = new MySqlCommand(sql, connection);
            command.Parameters.AddWithValue("@id", id);
            command.Parameters.AddWithValue("@value", value);
            command.ExecuteNonQuery();
        }
    }
}
