// The scene list the start program registers: 0 the start screen, 1 gameplay, 2 the third scene.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene("startScreen", StartScreen.Build);
        Engine.AddScene("gameplay", GameplayScene.Build);
        Engine.AddScene("testScene", ThirdScene.Build);
    }
}
