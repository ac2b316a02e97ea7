/*
 * Thin wrapper over a serialized PhotonLauncher. Init starts a test connection, and callers then
 * poll IsConnected or IsOffline for the outcome.
 */
using UnityEngine;

public class ConnectionTest : MonoBehaviour
{
    [SerializeField] private PhotonLauncher photonLauncher;
    
    public void Init()
    {
        photonLauncher.TestConnect();
    }

    public bool IsConnected()
    {
        return PhotonNetwork.connected;
    }

    public bool IsOffline()
    {
        return photonLauncher.HasFailedConnection;
    }

    public void Disconnect()
    {
        photonLauncher.Disconnect();
    }
}
