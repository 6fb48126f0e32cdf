/*
 * Turns a poppler's size and colour into the name of its pop effect, for example "PopPfxBlue" for
 * a regular blue poppler and "PopPfxMiniBlue" for a mini one. A null script gives null. A colour
 * not listed falls back to that size's green name and logs a message. A size that is neither
 * Regular nor Mini returns the empty string that type starts with.
 */
using UnityEngine;

public class PopHandler : MonoBehaviour
{

    /// <summary>
    /// Size is checked first and picks which name family is used. Colour is checked second and
    /// picks the suffix inside it. The two lists have the same colours in the same order, so a new
    /// colour needs a branch in both.
    /// </summary>
    public string ReturnCorrectPop(PopplerScript script)
    {
        #region ReturnCorrectPopfx
        string type = string.Empty;
        if (script == null) return null;
        if (script.Size == PopplerManager.PopplerSize.Regular)
        {
            if (script.Type == PopplerManager.PopplerType.Green)
            {
                type = "PopPfxGreen";
            }
            else if (script.Type == PopplerManager.PopplerType.Blue)
            {
                type = "PopPfxBlue";
            }
            else if (script.Type == PopplerManager.PopplerType.Pink)
            {
                type = "PopPfxPink";
            }
            else if (script.Type == PopplerManager.PopplerType.Purple)
            {
                type = "PopPfxPurple";
            }
            else if (script.Type == PopplerManager.PopplerType.Orange)
            {
                type = "PopPfxOrange";
            }
            else if (script.Type == PopplerManager.PopplerType.Yellow)
            {
                type = "PopPfxYellow";
            }
            else if (script == null)
            {
                Debug.Log("nulls for script");
                return null;
            }
            else
            {
                // Fallback for any other colour, so a regular poppler with a non-null script gets
                // a non-empty name.
                type = "PopPfxGreen";
                Debug.Log("No Type Selected");
            }
        }
        else if (script.Size == PopplerManager.PopplerSize.Mini)
        {
            if (script.Type == PopplerManager.PopplerType.Green)
            {
                type = "PopPfxMiniGreen";

            }
            else if (script.Type == PopplerManager.PopplerType.Blue)
            {
                type = "PopPfxMiniBlue";

            }
            else if (script.Type == PopplerManager.PopplerType.Pink)
            {
                type = "PopPfxMiniPink";

            }
            else if (script.Type == PopplerManager.PopplerType.Purple)
            {
                type = "PopPfxMiniPurple";

            }
            else if (script.Type == PopplerManager.PopplerType.Orange)
            {
                type = "PopPfxMiniOrange";

            }
            else if (script.Type == PopplerManager.PopplerType.Yellow)
            {
                type = "PopPfxMiniYellow";

            }
            else if (script == null)
            {
                Debug.LogError("Script is null!");
                return null;
            }
            else
            {
                // The same fallback for mini popplers, giving the mini green effect.
                type = "PopPfxMiniGreen";
                Debug.Log("No Type Selected");
            }


        }
        #endregion
        return type;
    }
}
