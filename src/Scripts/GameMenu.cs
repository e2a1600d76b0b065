/*
 * Runs the in-match menu for a Photon room. Escape toggles the RoiPhongUI panel, the win panel
 * appears when the local client is the only one left in the room, and leaving goes back to the
 * Main scene. The winorlose flag limits each match to one result written through DangNhap: either
 * a loss from LeaveRoom or a win with money from CountPlayerInRoom.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Realtime;

public class GameMenu : MonoBehaviourPunCallbacks
{
    public GameObject RoiPhongUI;
    public GameObject ChienThangUI;
    public Text txtMoney;
    private int playercount;

    private bool Off;

    //Thông báo bị đánh bại
    public GameObject PlayerNofi;
    public GameObject BoardNofi;
    public Text textPlayer;
    private bool winorlose = false;

    private void Start()
    {
        // The room size at match start is kept as the win reward, e.g. a four-player room pays 4.
        playercount = PhotonNetwork.CurrentRoom.PlayerCount;
    }

    // Update is called once per frame
    private void Update()
    {
        CheckRoiPhong();
        CountPlayerInRoom();
    }

    public void CheckRoiPhong()
    {
        if (Off == true && Input.GetKeyDown(KeyCode.Escape))
        {
            RoiPhongUI.SetActive(false);
            Off = false;
        }   
        else if (Off == false && Input.GetKeyDown(KeyCode.Escape))
        {
            RoiPhongUI.SetActive(true);
            Off = true;
        }
    }

    public void LeaveRoom()
    {
        // Records a loss only if no result has been written yet, so leaving after winning sends
        // nothing more.
        if (winorlose == false)
        {
            StartCoroutine(DangNhap.Instance.UpdateWinOrLose(PlayerInfo.Instance.ID, 0));
            winorlose = true;
        }
        Destroy(RoomManager.Instance.gameObject);
        KhoiChay.CheckWinOrLose = true;
        StartCoroutine(Disconnect());
    }

    public void LeaveRoomWin()
    {
        Destroy(RoomManager.Instance.gameObject);
        KhoiChay.CheckWinOrLose = false;
        StartCoroutine(Disconnect());
        
    }

    public override void OnLeftRoom()
    {
        Debug.Log("OnLeftGM");
    }    

    public IEnumerator Disconnect()
    {
        PhotonNetwork.LeaveRoom();
        // Waits frame by frame until Photon reports the client out of the room, then loads the
        // Main scene.
        while (PhotonNetwork.InRoom)
        {
            yield return null;
        }
        SceneManager.LoadScene("Main");
    }
    IEnumerator IEBackToLobby()
    {
        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.LeaveRoom();
            Destroy(RoomManager.Instance.gameObject);
        }
        else
        {
            yield return null;
        }
        SceneManager.LoadScene("Main");
    }

    public void CountPlayerInRoom()
    {
        // Checked every frame; the database writes below run only once because winorlose is set
        // right after them.
        if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
        {
            ChienThangUI.SetActive(true);
            txtMoney.text = playercount + " đ";

            //Put Money into AmountMoney in DataBase
            if (winorlose == false)
            {
                StartCoroutine(DangNhap.Instance.UpdateMoney(PlayerInfo.Instance.ID, playercount.ToString()));
                StartCoroutine(DangNhap.Instance.UpdateWinOrLose(PlayerInfo.Instance.ID, 1));
                winorlose = true;
            }

        }
        else
        {
            ChienThangUI.SetActive(false);
        }
    }
    
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        var nofi = Instantiate(PlayerNofi, new Vector2(0, 0), Quaternion.identity);
        // Passing false keeps the notice's local layout under the board instead of its world
        // position.
        nofi.transform.SetParent(BoardNofi.transform, false);
        nofi.GetComponent<Text>().text = otherPlayer.NickName + " bị đánh bại";
        nofi.GetComponent<Text>().color = Color.red;
    }
}
