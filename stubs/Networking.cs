// Stand-in for the engine's networking and for TextMeshPro. One process is the host: it is the
// server, and every object already lives in it.
using System;
using System.Linq;

namespace UnityEngine.Networking {

    public class NetworkBehaviour : MonoBehaviour {
        public bool isServer { get { return NetworkServer.active; } }
        public bool isLocalPlayer { get; internal set; }
    }

    public class SyncVarAttribute : Attribute {
    }

    // On the host a command runs at once: a plain method call.
    public class CommandAttribute : Attribute {
    }

    public static class NetworkServer {
        public static bool active { get; internal set; }

        public static void Spawn(GameObject obj)
        {
        }

        // Marks the player local or remote, activates it, then counts it, so that its Awake
        // sees the count before it.
        public static void AddPlayer(GameObject player, bool isLocalPlayer)
        {
            foreach (NetworkBehaviour b in player.components.OfType<NetworkBehaviour>()) b.isLocalPlayer = isLocalPlayer;
            player.SetActive(true);
            NetworkManager.singleton.numPlayers++;
        }
    }

    public class NetworkManager : MonoBehaviour {
        public static NetworkManager singleton;

        public int numPlayers { get; internal set; }

        void Awake()
        {
            singleton = this;
        }

        public void StartHost()
        {
            NetworkServer.active = true;
        }
    }
}

namespace TMPro {

    public class TextMeshProUGUI : UnityEngine.Behaviour {
        public string text;
    }
}
