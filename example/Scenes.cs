// The example's scene registry: the Garage and one level builder for every level name.
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public const int LevelCount = 9;

        public static void Register()
        {
            EngineHost.RegisterScene("Garage", GarageScene.Build);
            for (int i = 1; i <= LevelCount; i++)
            {
                EngineHost.RegisterScene("Level-" + i, LevelScene.Build);
            }
        }
    }
}
