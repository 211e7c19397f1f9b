/*
 * Scales rectangles laid out for a fixed 1280 by 800 design space to the current screen, then
 * draws Unity immediate-mode GUI textures, labels, buttons and text fields with them. Most methods
 * share one formula: x and width are divided by MAX_WIDTH and multiplied by TARGET_WIDTH, while y
 * and height use MAX_HEIGHT and TARGET_HEIGHT. Several methods skip drawing when the scaled rect
 * falls outside a vertical band slightly taller than the screen. Text controls first overwrite the
 * caller's GUIStyle font with one picked by Screen.width, so the passed style is changed for later
 * users too.
 */
using System;
using UnityEngine;


public class GUIExt : ScriptableObject
{
    private GUIExt() { }

    /// <summary>
    /// Lazily filled by GetInstance; none of the static drawing helpers read it.
    /// </summary>
    private static GUIExt _instance=null;

    /// <summary>
    /// Read once when the class is first initialized; a later change in screen size is not picked
    /// up unless something assigns these fields again.
    /// </summary>
    public static float TARGET_WIDTH = Screen.width;
    public static float TARGET_HEIGHT = Screen.height;

    /// <summary>
    /// Design-space size that drawRect coordinates are expressed in; for example, x 640 on a
    /// 1920-wide screen becomes 640 / 1280 * 1920 = 960.
    /// </summary>
    public static float MAX_WIDTH = 1280f;
    public static float MAX_HEIGHT = 800f;

    public static GUIExt GetInstance()
    {
        if (_instance == null)
        {
            // Created by type name through CreateInstance because the private constructor blocks
            // direct construction.
            _instance = (GUIExt) ScriptableObject.CreateInstance("GUIExt");
        }

        return _instance;
    }


    public static void DrawTexture(Rect drawRect, Texture2D tex)
    {
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        // Visibility band: full screen width, with the top raised by 50 units scaled by the width
        // ratio and the height grown by 50 units scaled by the height ratio. At 1920x1200 this
        // gives top -75 and height 1275, so y runs from -75 up to but not including 1200.
        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);

        // Drawn only when the top-left or the bottom-right corner lies inside the band, so a
        // partly visible texture still draws.
        if (r1.Contains(new Vector2(r.x, r.y)) || r1.Contains(new Vector2(r.x + r.width, r.y + r.height)))
        {
            GUI.DrawTexture(r, tex);
        }
    }

    public static void DrawTextureWithCoords(Rect drawRect, Texture2D tex, Rect texCo,bool alpha)
    {
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);

        if (r1.Contains(new Vector2(r.x, r.y)) || r1.Contains(new Vector2(r.x + r.width, r.y + r.height)))
        {
            GUI.DrawTextureWithTexCoords(r, tex, texCo, alpha);
        }
    }

    /// <summary>
    /// Same scaling as DrawTexture but with no visibility test, so the texture is always submitted.
    /// </summary>
    public static void DrawTextureNB(Rect drawRect, Texture2D tex)
    {
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        GUI.DrawTexture(r, tex);
    }

    public static bool Button(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        // Copies the pressed background into the hover state so hovering looks like pressing; this
        // writes into the caller's style object.
        style.hover.background = style.active.background;
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);

        // No visibility test here; the scaled rect is passed straight to GuiButton.Button.
        return GuiButton.Button(r, name, style);
    }

    public static string Password(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);

        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);
        string temp = " ";
        // Tested on the rect's centre, unlike the corner tests used for textures.
        if (r1.Contains(r.center))
        {
            return GUI.PasswordField(r, name, '*', style);
        }
        else
        {
            // When hidden it returns a single space rather than the passed-in text, so a caller
            // that stores the result gets that space back.
            return temp;
        }
    }

    public static bool ButtonSmall(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        style.hover.background = style.active.background;
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);

        return GuiButton.Button(r, name, style);
    }

    public static void Label(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);

        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);
        // Only the top-left corner is tested, so a label whose top edge is above the band is
        // skipped even if the rest would be visible.
        if (r1.Contains(new Vector2( r.x,r.y)) )
        {
            GUI.Label(r, name, style);
        }
    }

    public static void LabelS(Rect drawRect, string name, GUIStyle style)
    {
        // Same as LabelS1 except for the smaller font; neither variant tests visibility.
        style.font = GetFontSmall();
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        GUI.Label(r, name, style);
    }

    public static void LabelS1(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        GUI.Label(r, name, style);
    }

    public static void LabelSH(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        GUI.Label(r, name, style);
    }

    public static bool ButtonSH(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        style.hover.background = style.active.background;
        // Width, y and height stay unscaled; newX centres the unscaled width inside the slot the
        // scaled width would fill. With width 200 and TARGET_WIDTH 1920, the scaled width is 300,
        // so newX = 150 - 100 = 50, and x 100 becomes 150 + 50 = 200, putting the button at 200 to
        // 400, centred in the slot from 150 to 450.
        float newX = (drawRect.width / MAX_WIDTH * TARGET_WIDTH / 2) - drawRect.width / 2;
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH + newX, drawRect.y, drawRect.width, drawRect.height);

        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);
        if (r1.Contains(r.center))
        {
            // Calls GUI.Button directly, unlike the other buttons, and returns false while the
            // centre is outside the band.
            return GUI.Button(r, name, style);
        }
        else
        {
            return false;
        }
    }

    public static bool ButtonS(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFontSmall();
        style.hover.background = style.active.background;
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);

        return GuiButton.Button(r, name, style);
    }

    public static string TextAreaSH(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        // Only x and width are scaled; y and height are used as given, in screen pixels.
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height);

        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);
        string temp = " ";
        if (r1.Contains(r.center))
        {
            return GUI.TextArea(r, name, style);
        }
        else
        {
            return temp;
        }
     }

    public static void DrawTextureSH(Rect drawRect, Texture2D tex)
    {
        // Same as DrawTexture except that y and height keep their unscaled values.
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height);
        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);

        if (r1.Contains(new Vector2(r.x, r.y)) || r1.Contains(new Vector2(r.x + r.width, r.y + r.height)))
        {
            GUI.DrawTexture(r, tex);
        }
    }

    public static void DrawTextureS(Rect drawRect, Texture2D tex)
    {
        // Here y stays unscaled but height is scaled, unlike DrawTextureSH.
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);

        if (r1.Contains(new Vector2(r.x, r.y)) || r1.Contains(new Vector2(r.x + r.width, r.y + r.height)))
        {
            GUI.DrawTexture(r, tex);
        }
    }

    public static string TextArea(Rect drawRect, string name, GUIStyle style)
    {
        style.font = GetFont();
        Rect r = new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);

        Rect r1 = new Rect(0, -50 / MAX_WIDTH * TARGET_WIDTH, Screen.width, Screen.height + 50 / MAX_HEIGHT * TARGET_HEIGHT);
        string temp = " ";
        if (r1.Contains(r.center))
        {
            return GUI.TextArea(r, name, style);
        }
        else
        {
            return temp;
        }
    }

    /// <summary>
    /// Exposes the shared scaling formula so callers can lay out or hit-test in screen pixels.
    /// </summary>
    public static Rect Coverter(Rect drawRect)
    {
        return new Rect(drawRect.x / MAX_WIDTH * TARGET_WIDTH, drawRect.y / MAX_HEIGHT * TARGET_HEIGHT, drawRect.width / MAX_WIDTH * TARGET_WIDTH, drawRect.height / MAX_HEIGHT * TARGET_HEIGHT);
    }

    /// <summary>
    /// Scales one horizontal length; 320 becomes 480 when TARGET_WIDTH is 1920.
    /// </summary>
    public static float convertWidth(float width)
    {
        return width / MAX_WIDTH * TARGET_WIDTH;
    }

    public static float convertHeight(float height)
    {
        return height / MAX_HEIGHT * TARGET_HEIGHT;
    }

    /// <summary>
    /// Picks a font by Screen.width bucket: up to 480, up to 854, up to 1024, up to 1280, and
    /// anything wider; a width of 1024 falls in the third bucket. It loads from Resources on every
    /// call, and the "as Font" cast yields null if the asset is missing or not a Font.
    /// </summary>
    public static Font GetFont()
    {
        Font temp;
        if (Screen.width <= 480)
        {
            temp = Resources.Load("Font/Burvetica NC 10") as Font;
        }
        else if (Screen.width > 480 && Screen.width <= 854)
        {
            temp = Resources.Load("Font/Burvetica NC 14") as Font;
        }
        else if (Screen.width > 854 && Screen.width <= 1024)
        {
            temp = Resources.Load("Font/Burvetica NC 23") as Font;
        }
        else if (Screen.width > 1024 && Screen.width <= 1280)
        {
            temp = Resources.Load("Font/Burvetica NC 30") as Font;
        }
        else
        {
            temp = Resources.Load("Font/Burvetica NC 34") as Font;
        }
        return temp;
    }

    /// <summary>
    /// Uses the same width buckets as GetFont but loads a smaller font in each.
    /// </summary>
    public static Font GetFontSmall()
    {
        Font temp;
        if (Screen.width <= 480)
        {
            temp = Resources.Load("Font/Burvetica NC 8") as Font;
        }
        else if (Screen.width > 480 && Screen.width <= 854)
        {
            temp = Resources.Load("Font/Burvetica NC 10") as Font;
        }
        else if (Screen.width > 854 && Screen.width <= 1024)
        {
            temp = Resources.Load("Font/Burvetica NC 18") as Font;
        }
        else if (Screen.width > 1024 && Screen.width <= 1280)
        {
            temp = Resources.Load("Font/Burvetica NC 23") as Font;
        }
        else
        {
            temp = Resources.Load("Font/Burvetica NC 30") as Font;
        }
        return temp;
    }
}
