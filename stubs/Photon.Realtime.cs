// Stand-in for Photon Realtime (Photon.Realtime): the room types of the in-process server.
namespace Photon.Realtime
{
    public class RoomOptions
    {
        public int MaxPlayers;
    }

    public class Room
    {
        public int MaxPlayers;
        public int PlayerCount;
    }

    public enum DisconnectCause { DisconnectByClientLogic }
}
