/*
 * At start, keeps only the child transforms listed in the Levels entry for the saved difficulty
 * and destroys every other child.
 */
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
        string difficulty = PlayerPrefsWrapper.GetString("gameDifficulty");
        // "Medium" selects entry 1, "Hard" entry 2, and any other string entry 0.
        int level = difficulty.Equals("Medium") ? 1 : difficulty.Equals("Hard") ? 2 : 0;

        // Unlisted children are gathered first and destroyed in a second loop.
        List<Transform> destroyList = new List<Transform>();
        foreach (Transform child in transform)
        {
            bool listed = utiles.Find<Transform>(Levels[level].cars, child);
            if (!listed)// item not fonud,so destroy this child of list.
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
