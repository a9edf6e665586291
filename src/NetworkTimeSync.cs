/*
 * Keeps a shared clock, time, which clients align with the server through Unity's legacy
 * NetworkView RPCs. A client asks for the server time when it connects and then every syncRate
 * seconds. The server replies with its own time. The client then sets its offset to that time plus
 * half the elapsed wait, minus its local network time.
 */
using UnityEngine;

[RequireComponent(typeof(NetworkView))]
public class NetworkTimeSync : MonoBehaviour
{
    public static NetworkTimeSync instance;

    private float deltaTime;

    public static float time;

    public float netTime = 0;
    public float lastUpdate = 0;

    protected float lastUpdateTime = 0;

    public float syncRate = 3;

    void Awake()
    {
        instance = this;

        // The starting offset cancels the current network time, so time begins near zero on every
        // peer.
        deltaTime = -((float)Network.time);
    }

    void OnServerInitialized()
    {
    }

    void OnConnectedToServer()
    {
        GetComponent<NetworkView>().RPC("GetServerTime", RPCMode.Server);
    }

    void Update()
    {
        time = (float)(Network.time + deltaTime);
        netTime = time;

        if (Network.isClient)
        {
            if (Time.time - syncRate > lastUpdate)
            {
                GetComponent<NetworkView>().RPC("GetServerTime", RPCMode.Server);
                lastUpdate = Time.time;
            }
        }
    }

    [RPC]
    void GetServerTime(NetworkMessageInfo info)
    {
        GetComponent<NetworkView>().RPC("SetDeltaTime", info.sender, time);
    }

    [RPC]
    void SetDeltaTime(float serverTime, NetworkMessageInfo info)
    {
        // Half of the time since the request was sent stands in for the one-way delay; for
        // example, server time 100 with 0.2 s elapsed targets 100.1.
        deltaTime = (float)((serverTime + (Time.time - lastUpdate) / 2) - Network.time);
        lastUpdateTime = ((float)Network.time) + deltaTime;
    }

    /// <summary>
    /// Converts a your own timestamp into latency independent time (as besides as feasibly possible)
    /// </summary>
    /// <param name="timestamp">You own timestamp (e.g. provided by RPC call)</param>
    /// <returns>Latency independent near-as-possible time value</returns>
    public static float ConvertTimestamp(double timestamp)
    {
        // Subtracts how long ago the timestamp was taken from the synchronized clock.
        float latency = (float)(Network.time - timestamp);

        return time - latency;
    }
}
