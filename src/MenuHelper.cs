/*
 * Builds the GUI styles and flat-colour textures used by the menus. Each style method copies a
 * skin style, sets the given font, and scales padding, margins and font size through GuiCoords so
 * the layout follows screen resolution. Button-like styles get a solid background texture per
 * state from MakeBackgroundTexture. Every call creates new style and texture objects; MainMenu
 * caches them and rebuilds them only after a resolution change.
 */
using UnityEngine;

static class MenuHelper
{
    /// <summary>
    /// Returns a (width + left + right) by (height + top + bottom) texture with a core of
    /// textureColor framed by bordercolor. The array is filled row by row from the bottom row, the
    /// order SetPixels uses. The first border.bottom rows and every row from border.bottom + height
    /// upward are border, as are columns below border.left or at border.left + width and beyond.
    /// Example: width 2, height 2 and every border 1 give a 4x4 texture whose inner 2x2 pixels are
    /// textureColor.
    /// </summary>
    public static Texture2D MakeBackgroundTexture(int width, int height, Color textureColor, RectOffset border, Color bordercolor)
    {
        // Keeps the core width, since width then becomes the full row length used in index %
        // width.
        var parentWidth = width;
        width += border.left;
        width += border.right;

        var textureData = new Color[width * (height + border.top + border.bottom)];
        for (var index = 0; index < textureData.Length; index++)
        {
            if (index < border.bottom * width)
            {
                textureData[index] = bordercolor;
            }
            else if (index >= border.bottom * width + height * width)
            {
                textureData[index] = bordercolor;
            }
            else if (index % width < border.left)
            {
                textureData[index] = bordercolor;
            }
            else if (index % width >= border.left + parentWidth)
            {
                textureData[index] = bordercolor;
            }
            else
            {
                textureData[index] = textureColor;
            }
        }

        // Dimensions match the array length computed above, as SetPixels needs.
        var texture = new Texture2D(width, height + border.top + border.bottom);
        texture.SetPixels(textureData);
        texture.Apply();

        return texture;
    }

    public static GUIStyle MakeMenuButtonStyle(Font font)
    {
        // The scaled 10-unit margin gives buttons ten units of side margin each, which narrows
        // them inside the menu's layout area.
        var margin = (int)GuiCoords.ToScreen(10);
        var style = new GUIStyle(GUI.skin.button)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(20),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin * 10, margin * 10, margin, margin),
        };
        style.normal.textColor = Color.white;
        // Callers here pass an empty RectOffset, so each state's texture is a plain 2x2 block and
        // the border colour never appears.
        style.normal.background = MenuHelper.MakeBackgroundTexture(2, 2, new Color(0, 0, 0.5f), new RectOffset(), Color.black);
        style.hover.textColor = Color.white;
        style.hover.background = MenuHelper.MakeBackgroundTexture(2, 2, Color.magenta, new RectOffset(), Color.black);
        style.active.textColor = Color.white;
        style.active.background = MenuHelper.MakeBackgroundTexture(2, 2, Color.red, new RectOffset(), Color.black);
        return style;
    }

    public static GUIStyle MakeOptionsTitleStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(4);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(20),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin * 5),
        };
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;
        return style;
    }

    public static GUIStyle MakeSelectStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(4);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(15),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin * 5, margin * 5, margin, margin),
        };
        // A fixed width of 15 times the scaled font size keeps the value box the same size as its
        // text changes, so the arrow buttons beside it stay in place.
        style.fixedWidth = style.fontSize * 15;
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;

        // Multiplying Color.blue by 0.5 also halves alpha, giving (0, 0, 0.5, 0.5), a
        // half-transparent background.
        style.normal.background = MenuHelper.MakeBackgroundTexture(2, 2, Color.blue * 0.5f, new RectOffset(), Color.red);
        return style;
    }

    public static GUIStyle MakeOptionsLabelStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(4);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(15),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin),
        };
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;
        return style;
    }

    public static GUIStyle MakeOptionsDescriptionStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(4);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(10),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin),
        };
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.gray;
        return style;
    }

    public static GUIStyle MakeScrollButtonStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(4);
        // Horizontal padding is three times the vertical, widening the small arrow buttons.
        var style = new GUIStyle(GUI.skin.button)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(15),
            padding = new RectOffset(margin * 3, margin * 3, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin),
        };
        style.normal.textColor = Color.white;
        style.normal.background = MenuHelper.MakeBackgroundTexture(2, 2, new Color(0, 0, 0.5f), new RectOffset(), Color.black);
        style.hover.textColor = Color.white;
        style.hover.background = MenuHelper.MakeBackgroundTexture(2, 2, Color.magenta, new RectOffset(), Color.black);
        style.active.textColor = Color.white;
        style.active.background = MenuHelper.MakeBackgroundTexture(2, 2, Color.red, new RectOffset(), Color.black);
        return style;
    }

    public static GUIStyle MakeLogoStyle(Font font)
    {
        // Larger 10-unit margins than the options styles, with a five-unit bottom margin to space
        // what follows.
        var margin = (int)GuiCoords.ToScreen(10);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(30),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin * 5),
        };
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;
        return style;
    }

    public static GUIStyle MakeCreditsLabelStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(10);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(15),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin),
        };
        style.alignment = TextAnchor.MiddleCenter;
        // Body text in mid grey; the title style below uses a darker grey.
        style.normal.textColor = new Color(0.4f, 0.4f, 0.4f);
        return style;
    }

    public static GUIStyle MakeCreditsTitleLabelStyle(Font font)
    {
        var margin = (int)GuiCoords.ToScreen(10);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(30),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin, margin, margin, margin),
        };
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = new Color(0.2f, 0.2f, 0.2f);
        return style;
    }

    public static GUIStyle MakeCreditsTitleLabelSmallStyle(Font font)
    {
        // Side margins of 30 units each squeeze this small text into a narrow centred column.
        var margin = (int)GuiCoords.ToScreen(4);
        var style = new GUIStyle(GUI.skin.label)
        {
            font = font,
            fontSize = GuiCoords.FontSizeToScreen(7),
            padding = new RectOffset(margin, margin, margin, margin),
            margin = new RectOffset(margin * 30, margin * 30, margin, margin),
        };
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = new Color(0.4f, 0.4f, 0.4f);
        return style;
    }
}
