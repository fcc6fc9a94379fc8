using UnityEngine;

/// <summary>
/// The free-car list ("VideoCars"): a button for each car of VideoCarsButton.VideoCars, copied from
/// template (a CarButton whose UIButtonMessage sends OnCarClicked here). A click shows that car in
/// the garage and starts its ads playlist. The buttons are named "VideoCar " and the car's name.
/// </summary>
public class VideoCarsGUI : MonoBehaviour
{
	public GameObject template;

	void Start()
	{
		GameObject garage = GameObject.Find("_Inst_GarageScene");
		UIGridSelected grid = garage.findChildByName("carView").findChildByName<UIGridSelected>("camera");
		foreach (CarInformations car in VideoCarsButton.VideoCars)
		{
			GameObject button = Instantiate(template) as GameObject;
			button.name = "VideoCar " + car.carName;
			button.transform.parent = template.transform.parent;
			CarButton carButton = button.GetComponent<CarButton>();
			carButton.carID = car.carID;
			carButton.grid = grid;
			button.SetActive(true);
		}
	}

	void OnCarClicked(GameObject button)
	{
		AdManager.ShowAdPlaylist(button.GetComponent<CarButton>().carID);
	}
}
