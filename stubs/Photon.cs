// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime): one local room that the host fills, no network.
using System.Linq;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName;
    }

    public class Room
    {
        public readonly List<Player> Players = new List<Player>();
        public int PlayerCount => Players.Count;

        // The host's part: another player joins or leaves the room.
        public void Join(string nickName) => Players.Add(new Player { NickName = nickName });

        public void Quit(string nickName)
        {
            var player = Players.FirstOrDefault(p => p.NickName == nickName);
            if (Players.Remove(player))
            {
                foreach (var c in Engine.All<Pun.MonoBehaviourPunCallbacks>().ToArray())
                {
                    c.OnPlayerLeftRoom(player);
                }
            }
        }
    }
}

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static Room CurrentRoom;
        public static bool InRoom => CurrentRoom != null;

        /// <summary>
        /// Here the room is cleared and OnLeftRoom runs at once, inside this call; in PUN,
        /// LeaveRoom only asks the server, and OnLeftRoom comes in a later frame.
        /// </summary>
        public static void LeaveRoom()
        {
            CurrentRoom = null;
            foreach (var c in Engine.All<MonoBehaviourPunCallbacks>().ToArray())
            {
                c.OnLeftRoom();
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        public static PhotonView Find(int viewID) => Engine.All<PhotonView>().FirstOrDefault(v => v.ViewID == viewID);
    }
}
