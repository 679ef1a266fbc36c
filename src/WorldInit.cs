using UnityEngine;
using System.Collections.Generic;

// Клас, який ініціалізчтє сцену

public class WorldInit : MonoBehaviour {

    // Проініціалізовані обєкти
    public static List<GameObject> instantiatedObjects;

    // Масив префабів, які ініціалізуються
    public GameObject[] prefabs;

    // Префаби, які ініціалізуються, DontDestroyOnLoad
    public GameObject[] dontDestroyOnLoadPrefabs;

    // Префаби, які ініціалізуються рандомним чином (один з префабів)
    public GameObject[] randomSpawn;

    void Awake()
    {
        // The static list lives across scene loads, so persistent prefabs are created once per run
        // even when the scene reloads.
        if (instantiatedObjects == null)
        {
            instantiatedObjects = new List<GameObject>();
        }

        // Ініціалізуємо DontDestroyOnLoad префаби
        for (int i = 0; i < dontDestroyOnLoadPrefabs.Length; i++)
        {
            if (!instantiatedObjects.Contains(dontDestroyOnLoadPrefabs[i]))
            {
                GameObject localInstance = Instantiate(dontDestroyOnLoadPrefabs[i]);

                DontDestroyOnLoad(localInstance);

                // The prefab asset is recorded rather than the instance, so the check above
                // matches by prefab.
                instantiatedObjects.Add(dontDestroyOnLoadPrefabs[i]);
            }
        }

        // Ініціалізуємо префаби з масиву prefabs
        for (int i = 0; i < prefabs.Length; i++)
        {
            // Empty slots are skipped. These objects are created again each time the scene loads.
            if (prefabs[i] != null)
            {
                Instantiate(prefabs[i]);
            }
        }

        // Ініціалізуємо рандомно префаби
        if (randomSpawn != null && randomSpawn.Length > 0)
        {
            // Exactly one of the random prefabs is created; a null pick creates nothing.
            GameObject randomPrefab = randomSpawn.RandomItem();

            if (randomPrefab != null)
            {
                Instantiate(randomPrefab);
            }
        }

        // Only this component is removed; its GameObject stays.
        Destroy(this);
    }

    // Перевірка містить масив contains чи ні
    private bool Contains(int[] array, int number)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == number)
            {
                return true;
            }
        }

        return false;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
