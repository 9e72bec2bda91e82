/*
 * Scatters the tree pool over a jittered grid from -50 to 0 on X and 0 to -50 on Z when the object
 * starts. Each placed tree gets 140 to 330 hit points, and grid steps are 7 to 11 units.
 */
using UnityEngine;

namespace ValvoVia
{
    public class ForestManager : MonoBehaviour
    {
        public GameObject[] trees;

        void Start()
        {
            Init();
        }
    
        public void Init()
        {
            SpawnTrees();
        }

        void SpawnTrees()
        {
            int treeIndex = 0;

            for(int x = -50; x < 0; x += Random.Range(7, 12))
            {
                for(int z = 0; z > -50; z -= Random.Range(7, 12))
                {
                    if(treeIndex >= trees.Length)
                    {
                        // When the trees run out, setting x to 0 before the break makes the outer
                        // step push x to at least 7, which ends both loops.
                        x = 0;
                        break;
                    }

                    GameObject tree = trees[treeIndex++];
                    Killable killable = tree.GetComponent<Killable>();
                    killable.hitPoints.Value = Random.Range(140, 331);
                    tree.transform.position = new Vector3(x + Random.Range(-3, 4), 2.0f, z + Random.Range(-3, 4));
                    tree.SetActive(true);
                }
            }
        }
    }
}
