/*
 * Uses the same one-second wait for offline readiness as LoadOnQuality. It also picks the range
 * the same way: the last range whose Quality does not exceed DeviceQuality.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadSceneOnQuality : MonoBehaviour {

    [System.Serializable]
    public class QualityRange
    {
        public string[] scenes;
        public int Quality;
    }

    public List<QualityRange> Ranges;

    IEnumerator Start()
    {
        while (!NetworkChecker.ReadyToPlayOffline)
        {
            yield return new WaitForSeconds(1);
        }

        for (int r = Ranges.Count - 1; r >= 0; r--)
        {
            QualityRange range = Ranges[r];

            if (QualityManager.DeviceQuality < range.Quality)
                continue;

            for (int i = 0; i < range.scenes.Length; i++)
            {
                string path = range.scenes[i];

                // Each scene is added to the one already loaded, not swapped in.
                Application.LoadLevelAdditive(path);
            }

            break;
        }
    }
}
