/*
 * Survives scene loads and polls each frame until a NetworkManager exists. It then points the
 * manager and the Ignorance transport at serverIP and portNumber, starts a client, and destroys
 * itself so the connection starts only once.
 */
using UnityEngine;
using Mirror;
public class client : MonoBehaviour
{
    public string serverIP;
    public int portNumber;
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(this.gameObject); 
    }

    // Update is called once per frame
    void Update()
    {
        if (FindObjectOfType<NetworkManager>() != null)
        {
            Debug.Log("Assigning port : " + portNumber);
            FindObjectOfType<NetworkManager>().networkAddress = serverIP;
            // portNumber goes through its string form into a ushort, so a value outside 0 to 65535
            // throws an OverflowException here.
            FindObjectOfType<IgnoranceThreaded>().CommunicationPort = ushort.Parse(portNumber.ToString());
            FindObjectOfType<IgnoranceThreaded>().ServerBindAddress = serverIP;
            FindObjectOfType<NetworkManager>().StartClient();
            Debug.Log("Assigned port : " + FindObjectOfType<NetworkManager>().GetComponent<IgnoranceThreaded>().CommunicationPort);
            Destroy(gameObject);
        }
    }
}
