using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LocationsList: MonoBehaviour {
	public GameObject MARKET;
	public GameObject SHEEPYARD, MUDPONG, DOGHOUSE;
	public GameObject MILKFACTORY, WOOLFACTORY, COWSBARN, CHICKENBARN, STABLES;
	public GameObject GRILL, FIRTREE, CAR, CAR_BODY, GARDEN,LAKE,MAIN_GROUND,FIRE_POT,FREEZA;
	public GameObject SEWINGFACTORY, FUEL_FACTORY;
	public GameObject GARAGE_LEVELS,GARAGE_LEVELS_CONTROLS, GARAGE_GROUND, CAR_RIGHT_TYRE, CAR_LEFT_TYRE, GARAGE_LEVELS_GROUND;
	public GameObject BIN;
}
