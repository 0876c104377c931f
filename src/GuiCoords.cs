using UnityEngine;

/// <summary>
/// A simple and clean way to make sure your GUI elements are laid out the same
/// on all screen resolutions by scaling them to an artibrarily chosen standard
/// that you can customize. The standard resolution used is 1024x768 for 4:3 screens,
/// and 1280x720 for 16:9 screens.
/// </summary>
public static class GuiCoords
{
    private static float referenceWidth;
    private static float referenceHeight;
    private static bool initialized;

    /// <summary>
    /// Chooses the reference resolution if this has not been done yet.
    /// </summary>
    private static void InitializeIfNeeded()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;

        // Screens narrower than 16:9 use the 4:3 reference and others 16:9; for 1920x1080 the
        // ratio is 1.78, so 1280x720 applies.
        float aspect = (float) Screen.width / Screen.height;

        // An exact 16:9 screen goes to the 1280x720 branch, because the test is strict.
        if (aspect < 16 / 9.0f)
        {
            referenceWidth = 1024;
            referenceHeight = 768;
        }
        else
        {
            referenceWidth = 1280;
            referenceHeight = 720;
        }
    }

    /// <summary>
    /// Call this after the resolution changes, so the next call picks the reference again.
    /// </summary>
    public static void OnScreenResolutionChanged()
    {
        initialized = false;
    }

    /// <summary>
    /// Scales a Rect to the screen and flips it on the Y axis.
    /// </summary>
    /// <param name="rect">Rect to scale.</param>
    /// <returns></returns>
    public static Rect ToScreenFlipped(Rect rect)
    {
        InitializeIfNeeded();

        var converted = ToScreen(rect);
        var height = Screen.height;
        // Turns a top-left origin into a bottom-left one; with height 720, a rect at y 100 and
        // height 50 ends up at y 570.
        return new Rect(converted.x, height - converted.y - converted.height, converted.width, converted.height);
    }

    /// <summary>
    /// Scales an int to the screen to correct for the GUI.skin.font's changed size on different screen resolutions
    /// </summary>
    /// <param name="size">the change in size to the font as it appears on the reference resolution</param>
    /// <returns></returns>
    public static int FontSizeToScreen(int size)
    {
        InitializeIfNeeded();
        // Fonts scale with height only; 12 at 768 rises to 17 on a 1080 screen, since it rounds
        // up.
        return Mathf.CeilToInt((Screen.height / referenceHeight) * size);
    }

    /// <summary>
    /// Scales a float to the screen. Use to scale things other than Rects, such
    /// as font or texutre sizes.
    /// </summary>
    /// <param name="value">Value.</param>
    public static float ToScreen(float value)
    {
        InitializeIfNeeded();
        // Height alone sets the scale, so values keep their shape when the aspect ratio differs
        // from the reference.
        return (Screen.height / referenceHeight) * value;
    }

    /// <summary>
    /// Scales a Rect to the screen.
    /// </summary>
    /// <param name="rect">Rect.</param>
    public static Rect ToScreen(Rect rect)
    {
        InitializeIfNeeded();

        int actualWidth = Screen.width;
        int actualHeight = Screen.height;

        // These are the rectangle's dimensions as a fraction of the reference resolution (so like between 0 and 1)
        float fractionalRectWidth = rect.width / referenceWidth;
        float fractionalRectHeight = rect.height / referenceHeight;

        // These are the rectangle's XY coordinates as a fraction of the reference resolution (so like between 0 and 1)
        float fractionalRectX = rect.x / referenceWidth;
        float fractionalRectY = rect.y / referenceHeight;

        // Remember that fractional doesn't mean percent, it just means non-integer. A value of 1.05 means 105% in size, whereas
        // a value of 0.5 means 50% in size

        // Converting from reference resolution to actual resolution. What this does is it takes the ratio of 
        // width and height between the actual resolution and the reference solution, and then multiplies the
        // rectangle's XY coordinates and the dimensions by these fractions to scale the rectangle
        float scaledRectWidth = fractionalRectWidth * actualWidth;
        float scaledRectHeight = fractionalRectHeight * actualHeight;
        float convertedRectX = fractionalRectX * actualWidth;
        float convertedRectY = fractionalRectY * actualHeight;

        return new Rect(convertedRectX, convertedRectY, scaledRectWidth, scaledRectHeight);
    }
}
