/*
 * Runs the match lifecycle on the authoritative instance. A start countdown ticks only while
 * enough connections exist. When it reaches zero, this instance spawns loot, delists the match,
 * moves players to spawn points and starts the zone, which then shrinks each time zoneTime reaches
 * zoneTimer. While the countdown runs, a coroutine reports the server port to the matchmaking
 * endpoints every second. Other server-side instances copy the countdown from serverClient, and
 * every instance shows or hides the countdown UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;
public class matchManager : NetworkBehaviour
{
    [SyncVarAttribute]
    public float matchStartCountdown = 60;
    public int minPlayersToStart = 2;
    public int maxPlayers = 3;
    [SyncVarAttribute]
    public int matchProgress;
    // 1 locked
    // 0 open

    private float startTimer;

    public GameObject countdownUI;
    public Text countdownText;

    /// <summary>
    /// Points to the host's own instance or the dedicated server's. Other instances search for the
    /// one marked isLocalPlayer.
    /// </summary>
    private matchManager serverClient;
    public Transform spawnPositionsParent;
    public GameObject[] loots;

    public zone Zone;
    public float zoneTimer = 120;
    /// <summary>
    /// Accumulates only while the zone is not shrinking and resets when a shrink starts.
    /// </summary>
    public float zoneTime;
    public string urlBase = "http://matchmaking.example/web/";
    // Start is called before the first frame update
    void Start()
    {
        startTimer = matchStartCountdown;
        if((isServer && isLocalPlayer) || isServerOnly){
            serverClient = this;
        }else{
            foreach(matchManager manager in FindObjectsOfType<matchManager>()){
                if(manager.isLocalPlayer){
                    serverClient = manager;
                    break;
                }
            }
        }
        if((isServer && isLocalPlayer) || isServerOnly){
            StartCoroutine(updateEverySecond());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(isServer){
            // Without serverClient, the server returns here, so the countdown and UI code below
            // does not run that frame.
            if(serverClient == null){
                Debug.LogError("Couldn't find SERVER CLIENT! isServer:" + isServer + " , isLocalPlayer:"+ isLocalPlayer + ", isServerOnly:" + isServerOnly);
                return;
            }
            if(matchProgress > 0){
                if(zoneTime < zoneTimer){
                    if(!Zone.shrinking){
                        zoneTime +=Time.deltaTime;
                    }
                }else{
                    zoneTime = 0;
                    Zone.shrinkZone();
                }
            }

            if(isLocalPlayer || isServerOnly){
                // The countdown pauses below minPlayersToStart connections. With the default of 2,
                // a single connection leaves it at 60.
                if(matchStartCountdown > 0 && NetworkServer.connections.Count >= minPlayersToStart){
                    matchStartCountdown = matchStartCountdown-Time.deltaTime;
                }
                // matchProgress below 1 makes this block run once. Setting it to 1 also turns on
                // the zone timing above from the next frame.
                if(matchStartCountdown <= 0 && matchProgress < 1){
                    spawnLoots();
                    StartCoroutine(closeOpenMatch());
                    matchProgress = 1;
                    Zone.started = true;
                    // Player i goes to child i of spawnPositionsParent, so the parent needs at
                    // least as many children as there are PlayerControllers.
                    for(int i = 0; i < FindObjectsOfType<PlayerController>().Length; i++){
                        FindObjectsOfType<PlayerController>()[i].RpcChangePosition(spawnPositionsParent.GetChild(i).position);
                    }
                }
            }else{
                matchStartCountdown = serverClient.matchStartCountdown;
            }
        }
        // "n0" rounds, so 59.4 shows as "59". The UI is hidden at the full initial value and at
        // zero or below.
        if(matchStartCountdown > 0 && matchStartCountdown < startTimer){
            countdownText.text = matchStartCountdown.ToString("n0");
            countdownUI.SetActive(true);
        }else{
            countdownUI.SetActive(false);
        }
    }
    IEnumerator updateEverySecond()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if(isServerOnly || (isServer && isLocalPlayer)){
                if(matchStartCountdown > 0){
                    // At or under maxPlayers connections the match is reported as available with
                    // type 1; above that it is deleted. Each request is awaited, so a cycle lasts
                    // one second plus the request time.
                    if(NetworkServer.connections.Count <= maxPlayers){
                        WWWForm form = new WWWForm();
                        form.AddField("port", FindObjectOfType<IgnoranceThreaded>().CommunicationPort);
                        form.AddField("match_type", 1);
                        WWW req = new WWW(urlBase + "updateAvailableMatch.php", form);
                        
                        yield return req;
                    }else{
                        WWWForm form = new WWWForm();
                        form.AddField("port", FindObjectOfType<IgnoranceThreaded>().CommunicationPort);
                        WWW req = new WWW(urlBase + "deleteAvailableMatch.php", form);
                        
                        yield return req;
                    }
                }
            }
        }
    }
    public void closeMatch(){
        StartCoroutine(closeOpenMatch());
    }
    /// <summary>
    /// Runs both at match start and through closeMatch, and logs the response body.
    /// </summary>
    IEnumerator closeOpenMatch(){
        
        WWWForm form = new WWWForm();
        form.AddField("port", FindObjectOfType<IgnoranceThreaded>().CommunicationPort);
        WWW req = new WWW(urlBase + "deleteAvailableMatch.php", form);
        
        yield return req;
        Debug.Log(req.text);
    }
    void spawnLoots(){
        foreach(lootSpawner lSpawner in FindObjectsOfType<lootSpawner>()){
            // The integer Random.Range excludes its upper bound, so the defaults 1 and 5 give 1 to
            // 4 items.
            int lootAmount = Random.Range(lSpawner.minLoots,lSpawner.maxLoots);
            for(int i = 0; i < lootAmount; i++){
                GameObject loot = loots[Random.Range(0,loots.Length)];
                GameObject obj = Instantiate(loot, getRandomPositionInRange(lSpawner.transform.position, lSpawner.radius), loot.transform.rotation);
                NetworkServer.Spawn(obj);
                // A weapon pickup also gets a matching ammo item spawned elsewhere in the same
                // area. That item is looked up among loots by its pickupObject item.
                if(obj.GetComponentInChildren<weaponPickup>() != null){
                    NetworkServer.Spawn(Instantiate(getLootItem(obj.GetComponentInChildren<weaponPickup>().gun.ammoType), getRandomPositionInRange(lSpawner.transform.position, lSpawner.radius), Quaternion.identity));
                }
            }
        }
    }
    GameObject getLootItem(PickupItem itemData){
        foreach(GameObject i in loots){
            if(i.GetComponentInChildren<pickupObject>() != null && i.GetComponentInChildren<pickupObject>().item == itemData){
                return i;
            }
        }
        // Returns null when no loots prefab has a pickupObject holding itemData.
        return null;
    }
    Vector3 getRandomPositionInRange(Vector3 position, float radius){
        // The float Random.Range picks a point inside a square of side 2 × radius centred on
        // position, at the spawner's height.
        return new Vector3(Random.Range(position.x-radius,position.x+radius),position.y,Random.Range(position.z-radius,position.z+radius));
    }
}
