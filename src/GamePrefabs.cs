/*
 * Spawns copies of prefabs at the child points of configured containers and then watches them.
 * Awake runs Spawn on each GameItem, and Update then calls CheckSpawned on each one every frame.
 * CheckSpawned looks at one spawned entry per call, so it notices a destroyed object within about
 * as many frames as that item has spawned entries. Freed points go back into a per-item pool of
 * unused points, and keepCount items draw replacement spots from that pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePrefabs : MonoBehaviour {
    public GameItem[] items;
    public GameObject[] bots;
    public GameObject[] allys;
    public GameObject makeChildParticles;
    public GameObject childBot;
    public GameObject childGrowUpParticles;
    public GameObject mapMark;

    private static GamePrefabs instance;
    /// <summary>
    /// Found once with FindObjectOfType on first access and then cached. It returns null if no
    /// GamePrefabs exists in the scene.
    /// </summary>
    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }

    void Awake()
    {
        foreach (GameItem i in items)
        {
            i.Spawn();
        }
    }

    void Start()
    {

    }

    void Update()
    {
        foreach (GameItem i in items)
        {
            i.CheckSpawned();
        }
    }

    [System.Serializable]
    public class GameItem
    {
        public string name;
        public string tag;
        public GameObject[] items;

        public Transform pointsContainer;
        [HideInInspector]
        public Transform container;
        [HideInInspector]
        public Transform[] points;

        public bool spawnAll = true;
        public int spawnCount = 0;
        public bool keepCount = false;
        public bool randomYRotation = true;

        int checkIndex = 0;
        List<Spawned> spawned;
        List<Transform> usefulPoints;

        public void Spawn()
        {
            points = pointsContainer.Childs();
            // The container, the free-point pool and the spawned list are created only on the
            // first call. A later Spawn adds more objects under the same container and keeps the
            // pool's current contents.
            if (container == null)
            {
                container = new GameObject(name).transform;
                container.parent = GamePrefabs.Instance.transform;
                usefulPoints = new List<Transform>(points);
                spawned = new List<Spawned>();
            }
            if (spawnAll)
            {
                for (int i = 0; i < points.Length; i++)
                {
                    SpawnItem(points[i]);
                }
            }
            else
            {
                // Each SpawnItem removes its point from the pool, so picks in this loop do not
                // reuse a point already taken.
                for (int i = 0; i < spawnCount; i++)
                {
                    SpawnItem(usefulPoints.RandomItem());
                }
            }
        }
        void SpawnItem(Transform point)
        {
            Quaternion rotation = randomYRotation ? QuaternionExtensions.RandomYRotation() : point.rotation;
            GameObject go = GameObject.Instantiate(items.RandomItem(), point.position, rotation);
            go.transform.parent = container;
            // An empty tag leaves the prefab's own tag in place.
            if (string.Equals(tag, string.Empty) == false)
            {
                go.tag = tag;
            }
            Spawned s = new Spawned(go, point);
            spawned.Add(s);
            usefulPoints.Remove(point);
        }
        public void CheckSpawned()
        {
            // Once the index walks past the end it resets to zero, and that call checks no entry.
            if (checkIndex < spawned.Count && checkIndex >= 0)
            {
                if (spawned[checkIndex].go == null)
                {
                    usefulPoints.Add(spawned[checkIndex].point);
                    if (keepCount)
                    {
                        // The dead item's point is last in the pool and the replacement is picked
                        // from the points before it, so it lands somewhere else while another
                        // point is free.
                        SpawnItem(usefulPoints[Random.Range(0, usefulPoints.Count - 1)]);
                    }
                    spawned.RemoveAt(checkIndex);
                    // Stepping back cancels the increment below, so the entry that slid into this
                    // index is checked on the next call. For example, with three entries and index
                    // 1 destroyed, the old entry 2 is the next one checked.
                    checkIndex--;
                }
                checkIndex++;
            }
            else
            {
                checkIndex = 0;
            }
        }

        public class Spawned
        {
            public GameObject go;
            public Transform point;
            public Spawned(GameObject _go, Transform _point)
            {
                go = _go;
                point = _point;
            }
        }
    }
}
