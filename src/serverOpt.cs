using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class serverOpt : MonoBehaviour
{
    public string versionInfo;
    public string serverIp;
    public bool _isServer = true;

    


    public float playersTimeout = 60;
    float t = 0;

    private void Start()
    {

        string[] s = System.Environment.GetCommandLineArgs();

        string port = "";

        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == "-port")
            {
                // Takes the argument after "-port". If the flag appears more than once, the last
                // occurrence wins.
                port = s[i + 1];
            }
        }

        ushort _port = 7777;

        try
        {
            // When no port was given, the empty string fails to parse, the exception is swallowed
            // and 7777 is kept.
            _port = ushort.Parse(port);
        }
        catch { }




        if ( _isServer )
        {
            Debug.Log("Version:" + versionInfo);
            Application.targetFrameRate = 30;


             
            // Release/Server

            FindObjectOfType<NetworkManager>().networkAddress = "localhost";
            FindObjectOfType<Mirror.IgnoranceThreaded>().CommunicationPort = _port;
            FindObjectOfType<Mirror.IgnoranceThreaded>().ServerBindAddress = "127.0.0.1";

            FindObjectOfType<NetworkManager>().StartServer();
            StartCoroutine(update());


        }


    }

    private void Update()
    {

    

        // The idle timer t starts again whenever a player is connected.
        if(_isServer && NetworkServer.connections.Count <= 0 )
        {
            t += Time.deltaTime;
            if( t > playersTimeout)
            {
                Debug.Log("Exiting due to no players ");
                try
                {
                    // The match is closed before quitting. A missing matchManager is only logged,
                    // so the quit still happens.
                    FindObjectOfType<matchManager>().closeMatch();
                }
                catch
                {
                    Debug.Log("COULDNT FIND MATCH MGR TO CLOSE THE MATCH");
                }

                Application.Quit();
            }
        }
        else
            t = 0;
     

    }




    //forever func.
    IEnumerator update()
    {
        while (true)
        {



            // Rerunning every ten seconds also removes renderers from objects spawned since the
            // previous pass.
            foreach (MeshRenderer m in FindObjectsOfType<MeshRenderer>())
            {
                Destroy(m);
            }

            foreach (MeshFilter m in FindObjectsOfType<MeshFilter>())
            {
                Destroy(m);
            }

            yield return new WaitForSeconds(10f);
        }
    }

}
