using UnityEngine;

public class MenuPage : MonoBehaviour {

    // The level picked in the main menu.
    public static int levelClicked;
}
