/*
 * Recolors a set of pop particle systems from a type name and restarts the first one. The name
 * picks an index into popColors, and that color is set on every system before only the first is
 * replayed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopPiecesHandler : MonoBehaviour
{
    public List<ParticleSystem> popPieces = new List<ParticleSystem>();
    public List<Color> popColors = new List<Color>();

    public void ApplyColorAndPlayPfx(string type)
    {
        // Names that match no branch, null included, keep index 0 and so use the first color.
        int colorNumber = 0;

        if (type == "PopPfxGreen" || type == "PopPfxMiniGreen")
        {
            colorNumber = 0;
        }
        else if (type == "PopPfxBlue" || type == "PopPfxMiniBlue")
        {
            colorNumber = 1;

        }
        else if (type == "PopPfxPink" || type == "PopPfxMiniPink")
        {
            colorNumber = 2;

        }
        else if (type == "PopPfxPurple" || type == "PopPfxMiniPurple")
        {
            colorNumber = 3;

        }
        else if (type == "PopPfxOrange" || type == "PopPfxMiniOrange")
        {
            colorNumber = 4;

        }
        else if (type == "PopPfxYellow" || type == "PopPfxMiniYellow")
        {
            colorNumber = 5;

        }

        // Every system gets the same start color. popColors needs at least six entries to cover
        // all six name pairs, and index 5 needs the sixth.
        for (int i = 0; i < popPieces.Count; i++)
        {
            popPieces[i].startColor = popColors[colorNumber];
        }

        // Only the first system is reset and played. Clear drops its live particles, and Simulate
        // with restart true rewinds it to time zero before Play starts it.
        popPieces[0].Clear();
        popPieces[0].Simulate(0f, false, true);
        popPieces[0].Play();
    }

}
