using System.Collections.Generic;
using UnityEngine;

public class DifficultyDetector : MonoBehaviour
{
    public CarsInluded[] Levels;

    [System.Serializable]
    public class CarsInluded
    {
        public Transform[] cars;
    }
	
	void Start () 
    {
        string curdif = PlayerPrefsWrapper.GetString("gameDifficulty");
        // "Medium" gives 1, "Hard" gives 2, and any other value gives 0. Levels needs an entry for
        // each index used.
        int dif = curdif.Equals("Medium") ? 1 : curdif.Equals("Hard") ? 2 : 0;

        // Children are collected first and destroyed after the loop. Only children listed for the
        // current difficulty are kept.
        List<Transform> destroyList = new List<Transform>();
        foreach (Transform child in transform)
        {
            bool desided = utiles.Find<Transform>(Levels[dif].cars, child);
            if (!desided)// item not fonud,so destroy this child of list.
                destroyList.Add(child);
        }

        foreach (Transform child in destroyList)
        {
            Destroy(child.gameObject);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
