/*
 * Demo spawner that cycles through weapon prefabs with the N and P keys. It instantiates the
 * selected prefab at the player's position each time the index changes.
 */
using UnityEngine;

namespace TELDATRA.Demo
{
    public class WeaponSpawner : MonoBehaviour
    {

        public Transform Player;
        public GameObject[] WeaponPrefabs;

        /// <summary>
        /// Both start at 1, so Start spawns prefab 1, which needs at least two prefabs. Update
        /// spawns only after a key changes the index.
        /// </summary>
        private int weaponIndex = 1;
        private int previousIndex = 1;

        void Start()
        {
            SpawnWeapon(weaponIndex);
        }

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.N))
            {
                // Wraps forward; with 3 prefabs, index 2 goes to 0.
                weaponIndex = (weaponIndex + 1) % WeaponPrefabs.Length;
            }
            else if (Input.GetKeyUp(KeyCode.P))
            {
                weaponIndex--;

                if (weaponIndex < 0)
                {
                    weaponIndex = WeaponPrefabs.Length - 1;
                }
            }

            if (weaponIndex != previousIndex)
            {
                previousIndex = weaponIndex;
                SpawnWeapon(weaponIndex);
            }
        }

        private void SpawnWeapon(int index)
        {
            Instantiate(WeaponPrefabs[index], Player.transform.position, Quaternion.identity);
        }

    }
}
