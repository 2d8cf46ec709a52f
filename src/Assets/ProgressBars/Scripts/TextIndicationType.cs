/*
 * Declares the two choices for how a progress bar's text indication is shown.
 */
using UnityEngine;

namespace Assets.ProgressBars.Scripts
{
    public enum TextIndicationType { Value, Sectors }
}
