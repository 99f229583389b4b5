// Stand-in for the ShadowAndOutline GUI helper: draws a label with an outline. Nothing is rendered
// here, so only the text itself is drawn, once, through GUI.Label (the outline passes would only
// repeat the same text).
using UnityEngine;

public static class ShadowAndOutline
{
    public static void DrawOutline(Rect rect, string text, GUIStyle style, Color textColor, Color outlineColor, float size)
    {
        GUI.Label(rect, text, style);
    }
}
