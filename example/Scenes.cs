// The example's scene registry: the Garage and one level builder for every level name.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public static void Register()
        {
            EngineHost.RegisterScene("Garage", GarageScene.Build);
            for (int i = 1; i <= 9; i++) EngineHost.RegisterScene("Level-" + i, LevelScene.Build);
        }
    }
}
