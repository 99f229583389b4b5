// Stand-in for the Lumos social plug-in's GUI (LumosSocialGUI, LumosGUIWindow): offline, never signed in.
using UnityEngine;

public enum LumosGUIWindow { Login, UserDetail }

public static class LumosSocialGUI
{
    // The signed-in player; always null here (no Lumos service offline).
    public static object currentUser => null;

    public static void ShowWindow(LumosGUIWindow window)
    {
        StandIn.Engine.Write("Lumos: the " + window + " window can't open offline");
    }
}
