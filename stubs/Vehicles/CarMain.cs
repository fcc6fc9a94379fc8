// Stand-in for the vehicle package's CarMain script (its main per-car script, as modified in this project with a gamePaused flag); the package is not available here.
using UnityEngine;

public class CarMain : MonoBehaviour
{
	// Whether the single-player game is paused (the replay keeps the time scale alone meanwhile).
	public bool gamePaused;
}
