// The main scene's part for saving: a prop whose on/off state the realm keeps, and the settings button
// that wipes the realm's saves (SceneInitializer.FactoryReset) and starts the game over.
using UnityEngine;

public static partial class Scenes
{
    static partial void MainSaves(GameObject player, GameObject npc, Transform ui)
    {
        // Hidden one second after the scene starts until a quest goal enables it; that state is saved.
        var basket = Obj("Picnic Basket", null, 3, -1);
        Add<SpriteRenderer>(basket);
        Add<ObjectState>(basket, o => o.isEnabled = false);

        var init = Object.FindObjectOfType<SceneInitializer>();
        var data = UIObj("Data", ui.Find("Settings"));
        Button("Factory Reset", data.transform, "Factory Reset", init.FactoryReset);
    }
}
