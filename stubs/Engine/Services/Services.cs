// Stand-in glue, no Unity counterpart: StandIn.Services, which the core (StandIn.Engine) calls to reset the
// services' global state and to mark each frame's start and end (input presses, GUI records and clicks).
using System;
using UnityEngine;

namespace StandIn
{
    internal static class Services
    {
        // Back to a fresh start; PlayerPrefs are left alone (the host clears them when it wants).
        internal static void Reset()
        {
            HostInput.Reset();
            HostGui.Reset();
            GUI.Reset();
            AudioListener.ResetGlobals();
            QualitySettings.Reset();
            Screen.Reset();
            Resources.Reset();
            Shader.ResetCache();
            Gizmos.color = Color.white;
        }

        // Makes the queued key/button presses and the next queued click current; starts a new GUI record.
        internal static void BeginFrame()
        {
            HostInput.BeginFrame();
            HostGui.BeginFrame();
        }

        // Logs "GUI: text" for texts drawn this frame but not the frame before; clears one-frame presses and
        // the click offered to this frame.
        internal static void EndFrame()
        {
            HostGui.EndFrame();
            HostInput.EndFrame();
        }
    }
}
