/*
 * Spawns one car per spawn marker named SpawnCar1, SpawnCar2 and so on, stores each in cars at
 * index netID - 1, and serves lookups by net ID. It also finds vacant pickups, scales damage by
 * armor, and moves players into and out of cars by car net ID and Photon view ID. A coroutine
 * sweeps the list every 3 seconds and ejects cars that have no player and are not pickups. A
 * pickup car is treated as vacant, and isPickUp is the test used for occupancy.
 */
using UnityEngine;
using System.Collections;
public class CarManager : MonoBehaviour
{
    public GameObject[] carPrefabs;
    public mgCar[] cars;
    public int cCarNetID;
    Game g;
    void Awake()
    {
        g = FindObjectOfType(typeof(Game)) as Game;
    }
    void Start()
    {
        if (carPrefabs.Length > 0)
        {
            // The array is sized by the number of objects tagged SpawnCar, while the loop below
            // walks the names from 1 and stops at the first missing number.
            cars = new mgCar[GameObject.FindGameObjectsWithTag("SpawnCar").Length];
            cCarNetID = 1;
            while (GameObject.Find("SpawnCar" + cCarNetID) != null)
            {
                GameObject spawnCar = GameObject.Find("SpawnCar" + cCarNetID);
                int prefabIndex = 0;
                // Markers typed jet use prefab 1 and all others use prefab 0, so jets need at
                // least two prefabs.
                if (spawnCar.GetComponent<TypeTag>().ttag == "jet")
                {
                    prefabIndex = 1;
                }
                GameObject newCar = Instantiate(carPrefabs[prefabIndex], spawnCar.transform.position, spawnCar.transform.rotation) as GameObject;
                // netID equals the marker number, which keeps it in step with the array index used
                // below.
                newCar.GetComponent<mgCar>().netID = cCarNetID;
                // Set up now: a pickup car runs its updates before anyone enters it.
                newCar.GetComponent<mgCar>().init();
                // create spawn pos ribbons
                Transform newSpawn = new GameObject().transform;
                // A fresh empty GameObject keeps the spawn pose as the car's respawn point.
                newSpawn.position = spawnCar.transform.position;
                newSpawn.rotation = spawnCar.transform.rotation;
                newCar.GetComponent<mgCar>().spawnPos = newSpawn;
                // Finish and store created newCar
                cars[cCarNetID - 1] = newCar.GetComponent<mgCar>();
                cCarNetID++;
            }
        }
        StartCoroutine(carJanitor());
    }
    IEnumerator carJanitor()
    { // let's kick/remove non-existent cars from game
        // Loops every 3 seconds for as long as the array is non-empty.
        while (cars.Length > 0)
        {
            foreach (mgCar _car in cars)
            {
                if (_car.player == null && !_car.isPickUp)
                { // not a pickup and no player owns it -> "Forget" this player
                    // View ID 0 is passed as the player to look up.
                    exitPlayer(_car.netID, 0);
                }
            }
            yield return new WaitForSeconds(3f);
        }
    }
    public void spawnCarNearPlayer(Player _player)
    {
        // Returns the first vacant pickup in array order, or null.
        mgCar aCar = getAvailableCar();
        if (aCar != null)
        {
            // Places the car 30 units ahead of the player and 30 units above.
            aCar.tf.position = _player.tf.position + _player.tf.forward * 30f + Vector3.up * 30f;
        }
    }
    public mgCar getAvailableCar()
    {
        foreach (mgCar _car in cars)
        {
            if (_car.player == null && _car.isPickUp)
            {
                return _car;
            }
        }
        return null;
    }
    public void causeDamage(mgCar _damagedCar, float _dmg)
    {
        // Damage is negative, so armorCoef 0.5 turns -21 into -10.5, and FloorToInt shows -11.
        _dmg *= (_damagedCar.armorCoef);
        _damagedCar.addHealth(_dmg); // - armor because negative value = damage
        g.informDmg(Mathf.FloorToInt(_dmg), _damagedCar.tf.position + Vector3.up);
    }
    public bool insertPlayer(int _carNetID, int _viewID)
    {
        // A request naming the local player's own view ID succeeds without changing anything.
        if (g.player != null && _viewID == g.player.photonID)
        { // We were added by another client, but it is US, so we do to ourselves what others are doing
            return true;
        }
        Player playerToInsert = g.getPlayerWithPhotonID(_viewID);
        mgCar carToBeInserted = getCarByNetID(_carNetID);
        if (carToBeInserted != null && carToBeInserted.isPickUp)
        {
            carToBeInserted.insertPlayer(playerToInsert);
            // The on-foot controller stays off while the player rides.
            playerToInsert.tf.GetComponent<CharacterController>().enabled = false;
            return true;
        }
        else
        {
            if (carToBeInserted == null)
            {
                print("WARNING!  Player: " + _viewID + " cannot enter car because the _carNetID:" + _carNetID + " cannot be found!  (ABORT)");
            }
            else if (!carToBeInserted.isPickUp)
            {
                print("Player: " + _viewID + " cannot enter car because it is already occupied!  (ABORT)");
            }
            return false;
        }
    }
    public bool exitPlayer(int _carNetID, int _viewID)
    {
        if (g.player != null && _viewID == g.player.photonID)
        { // We were inserted by another client, but it is US, so we do to ourselves what others are doing
            return true;
        }
        Player playerToExit = g.getPlayerWithPhotonID(_viewID);
        mgCar carToExitFrom = getCarByNetID(_carNetID);
        // Only an occupied (non-pickup) car can be exited.
        if (carToExitFrom != null && !carToExitFrom.isPickUp)
        {
            print("Exiting player: " + _viewID + " from Car: " + _carNetID);
            carToExitFrom.ejectPlayer();
            // The player's controller comes back only after a delay, see below.
            StartCoroutine(startDelayedColliderEnable(playerToExit));
            return true;
        }
        else
        {
            if (carToExitFrom == null)
            {
                print("WARNING!  Player: " + _viewID + " cannot exit car because the _carNetID:" + _carNetID + " cannot be found!  (ABORT)");
            }
            else if (carToExitFrom.isPickUp)
            {
                print("Player: " + _viewID + " cannot exit car because it is already Vacant!  (ABORT)");
            }
            return false;
        }
    }
    IEnumerator startDelayedColliderEnable(Player _player)
    {
        yield return new WaitForSeconds(4f);
        // After 4 seconds the controller is re-enabled, unless the player has entered a car again
        // in the meantime.
        if (_player != null && _player.tf.GetComponent<CharacterController>() != null && !_player.isInCar)
        {
            _player.tf.GetComponent<CharacterController>().enabled = true;
        }
    }
    /// <summary>
    /// Linear search over cars; returns null when no car has that ID.
    /// </summary>
    mgCar getCarByNetID(int _carNetID)
    {
        foreach (mgCar _car in cars)
        {
            if (_car.netID == _carNetID)
            {
                return _car;
            }
        }
        return null;
    }
}
