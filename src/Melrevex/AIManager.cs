/*
 * Spawns the AI opponents on the starting grid. SetupAIPlayers maps each configured AIPlayer by
 * its personality. For each requested personality it then draws a vehicle type and color from the
 * shared pool and instantiates the car prefab. It hands the tuning and the player's
 * VehicleController to GhostCar.SetupPlayer and collects each GhostCar in AIPlayerCars.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Melrevex
{
    public class AIManager : MonoBehaviour
    {
        public List<AIPlayer> AIPlayers;
        public List<GhostCar> AIPlayerCars;
        public Vector3 StartSpawnPoint;
        public GameObject AIPlayerCarPrefab;
        private Dictionary<Personality, AIPlayer> AIPlayersTable = new Dictionary<Personality, AIPlayer>();
        private Dictionary<GhostCar, int> RespawnQueue;
        private List<GameObject> AIPlayerList;

        public void SetupAIPlayers(List<Personality> AIPersonalities, Dictionary<VehicleType, List<VehicleColor>> TypeColor)
        {
            foreach(AIPlayer A in AIPlayers)
            {
                // A later entry with the same personality overwrites an earlier one, and every
                // personality passed in must be present or the lookup below throws.
                AIPlayersTable[A.personality] = A;
            }
            VehicleController Player = FindObjectOfType<VehicleController>();
            for (int i=0; i<AIPersonalities.Count; i++)
            {
                // Each drawn pair is removed from the caller's dictionary, so no two cars share a
                // type and color. The dictionary must hold at least as many colors as there are
                // personalities.
                VehicleType vehicle_type = TypeColor.Keys.ToList()[Random.Range(0, TypeColor.Keys.ToList().Count)];
                VehicleColor vehicle_color = TypeColor[vehicle_type][Random.Range(0, TypeColor[vehicle_type].ToList().Count)];
                List<VehicleColor> color_list = new List<VehicleColor>(TypeColor[vehicle_type]);
                color_list.Remove(vehicle_color);
                TypeColor[vehicle_type] = color_list;
                if (TypeColor[vehicle_type].Count < 1)
                {
                    TypeColor.Remove(vehicle_type);
                }
                GameObject AIPlayerCar = Instantiate(AIPlayerCarPrefab, StartSpawnPoint, Quaternion.identity);
                AIPlayerCar.GetComponent<GhostCar>().SetupPlayer(AIPlayersTable[AIPersonalities[i]], vehicle_type, vehicle_color, Player);
                // Staggers the grid relative to StartSpawnPoint: i=0 sits at (-2,0,0), i=1 at
                // (2,0,2) and i=2 at (-2,0,4).
                Vector3 ofs = Vector3.forward*2*i;
                ofs.x += i%2==0 ? -2 : 2;
                AIPlayerCar.transform.position += ofs;
                AIPlayerCars.Add(AIPlayerCar.GetComponent<GhostCar>());
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
