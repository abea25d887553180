using UnityEngine;

public static class AspectRatio
{
    // The screen's width:height in lowest terms, e.g. 768x1024 gives (3, 4).
    public static Vector2 GetAspectRatio()
    {
        int a = Screen.width, b = Screen.height;
        while (b != 0)
        {
            (a, b) = (b, a % b);
        }
        return new Vector2(Screen.width / a, Screen.height / a);
    }
}
