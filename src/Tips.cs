/*
 * Each time the object is enabled, moves to the next tip index stored in PlayerPrefs and shows
 * only that label, wrapping to the first tip after the last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Tips : MonoBehaviour {
	
	public List<UILabel> tips;
	
	void OnEnable () {
		// The -1 default makes the first tip shown index 0.
		int currTipIndex = PlayerPrefs.GetInt("currentTip",-1);
		
		currTipIndex++;
		if (currTipIndex >= tips.Count) {
			currTipIndex = 0;
		}
		
		PlayerPrefs.SetInt("currentTip",currTipIndex);
		
		for (int i = 0; i < tips.Count; i++) {
			if (i == currTipIndex) {
				tips[i].enabled = true;
			} else {
				tips[i].enabled = false;
			}
		}
	}
}
