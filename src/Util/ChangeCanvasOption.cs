/*
 * Sets the CanvasScaler on the object named "Canvas" to match width or height, depending on
 * whether the screen is narrower than 16:9.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Util
{
    public class ChangeCanvasOption : MonoBehaviour
    {
        private const float DeviceHorizontalSize = 1920f;
        private const float DeviceVerticalSize = 1080f;
        public static void ChangeScreenMatch()
        {
            float scrnW		=	Screen.width;       //	device Resolution
            float scrnH		=	Screen.height;
            CanvasScaler canvasScaler  = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
            // The cross-multiplied aspect check avoids a division: at 1440x1080, 1920*1080 exceeds
            // 1440*1080, so width is matched (0); screens as wide as 16:9 or wider match height
            // (1).
            if ( DeviceHorizontalSize*scrnH > scrnW*DeviceVerticalSize ) {
                canvasScaler.matchWidthOrHeight = 0;
            } else {
                canvasScaler.matchWidthOrHeight = 1;
            }
        }
    }

}
