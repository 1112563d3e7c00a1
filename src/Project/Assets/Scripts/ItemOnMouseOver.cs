using UnityEngine;

//an item previewed on the menu ship while the pointer is over its button; reverting puts the saved configuration back on the ship
public static class ItemOnMouseOver
{
    public static bool PreviewActive;

    public static void RevertPreview()
    {
        PreviewActive = false;
        Object.FindObjectOfType<ConfigureShip>().LoadConfig();
    }
}
