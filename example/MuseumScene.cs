/*
 * Builds the museum under a root that holds ScreenMuseum and its exposition, with four game items,
 * a back button, and four exhibits registered as museum_game_1 to museum_game_4. The exhibits sit
 * under an inactive Prefabs holder, so they stay asleep.
 */
using UnityEngine;

/// <summary>
/// The museum scene's objects: the game items, the exposition, the back button, and the exhibit
/// prefab that each museum pack names.
/// </summary>
public static class MuseumScene
{
    public static void Build()
    {
        Transform root = global::Build.Make("UI Root", null, typeof(UIRoot), typeof(ScreenMuseum)).transform;
        ScreenMuseum screen = root.GetComponent<ScreenMuseum>();
        screen.unlockedSprite = global::Build.Sprite("museum_unlocked");
        screen.exposition = global::Build.Make<MuseumExposition>("Exposition", root);

        GameObject prefabs = global::Build.Inactive("Prefabs", root);
        for (int id = 1; id <= 4; id++)
        {
            // For each id, the exhibit is registered under a name ending in that id, and an item
            // with the same id is made.
            AssetBundle.Register("museum_game_" + id, Exhibit(id, prefabs.transform));
            MuseumGameItem item = global::Build.Make<MuseumGameItem>("Item" + id, root);
            item.id = id;
            item.statusIcon = global::Build.Sprite2D("Status", item.transform);
        }

        global::Build.Make("BackButton", root, typeof(UIButton), typeof(BackButtonControl));
    }

    static GameObject Exhibit(int id, Transform holder)
    {
        MuseumGamePack pack = global::Build.Make<MuseumGamePack>("Exhibit" + id, holder);
        UI2DSprite[] a = new UI2DSprite[4];
        for (int n = 1; n <= 4; n++)
            a[n - 1] = global::Build.Button("Artifact" + n, pack.transform, pack, "OnW" + n + "_Click").gameObject.AddComponent<UI2DSprite>();
        pack.artifact1 = a[0];
        pack.artifact2 = a[1];
        pack.artifact3 = a[2];
        pack.artifact4 = a[3];
        pack.descr1 = "Game " + id + ", artifact 1";
        pack.descr2 = "Game " + id + ", artifact 2";
        pack.descr3 = "Game " + id + ", artifact 3";
        pack.descr4 = "Game " + id + ", artifact 4";
        return pack.gameObject;
    }
}
