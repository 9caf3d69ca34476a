/*
 * Gives player indices 0 to 3 a fixed light and particle color each: red, green, blue and yellow.
 */
using UnityEngine;

namespace Assets.Scripts.Statics
{
    public static class PlayerColors {
        public static Color[] colors;

        static PlayerColors()
        {
            colors = new Color[4];
            colors[0] = Color.red;
            colors[1] = Color.green;
            colors[2] = Color.blue;
            colors[3] = Color.yellow;
        }
    }
}
