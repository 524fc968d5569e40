// Stand-in for Photon PUN (Photon.Pun), a room of one: RPCs run at once on this client, and the
// server is in-process. Callbacks wait in a queue that the start delivers on the next frame.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class PunRPC : System.Attribute
    {
    }

    public enum RpcTarget { All }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnected(DisconnectCause cause)
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>Calls each [PunRPC] method of that name on the scripts of this GameObject.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // The target argument is ignored in this stub, which has no other clients; Photon also
            // sends the call to the other players in the room.
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null && method.IsDefined(typeof(PunRPC)))
                {
                    method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, parameters, null);
                }
            }
        }
    }

    public static class PhotonNetwork
    {
        static readonly List<Room> rooms = new List<Room>();
        static readonly Queue<System.Action<MonoBehaviourPunCallbacks>> callbacks = new Queue<System.Action<MonoBehaviourPunCallbacks>>();

        public static string GameVersion;
        public static bool IsConnected { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static bool CallbacksWaiting => callbacks.Count > 0;

        public static bool ConnectUsingSettings()
        {
            LeaveRoom();
            IsConnected = true;
            callbacks.Enqueue(target => target.OnConnectedToMaster());
            return true;
        }

        public static void Disconnect()
        {
            LeaveRoom();
            IsConnected = false;
            callbacks.Enqueue(target => target.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
        }

        public static bool JoinRandomRoom()
        {
            Room room = rooms.Find(open => open.PlayerCount < open.MaxPlayers);
            if (room == null)
            {
                callbacks.Enqueue(target => target.OnJoinRandomFailed(1, "no open room"));
            }
            else
            {
                Join(room);
            }
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            // The room name is ignored in this stub; Photon gives the room that name.
            Room room = new Room { MaxPlayers = roomOptions.MaxPlayers };
            rooms.Add(room);
            Join(room);
            return true;
        }

        static void Join(Room room)
        {
            room.PlayerCount++;
            CurrentRoom = room;
            callbacks.Enqueue(target => target.OnJoinedRoom());
        }

        static void LeaveRoom()
        {
            if (CurrentRoom != null && --CurrentRoom.PlayerCount == 0)
            {
                rooms.Remove(CurrentRoom);
            }
            CurrentRoom = null;
        }

        public static void LoadLevel(string levelName)
        {
            Engine.LoadScene(levelName);
        }

        /// <summary>Delivers the callbacks queued before this call to every active callback script.</summary>
        public static void DispatchIncomingCommands()
        {
            for (int count = callbacks.Count; count > 0; count--)
            {
                System.Action<MonoBehaviourPunCallbacks> callback = callbacks.Dequeue();
                foreach (MonoBehaviourPunCallbacks target in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>().Where(script => script.isActiveAndEnabled))
                {
                    callback(target);
                }
            }
        }
    }
}
