/*
 * Flashes the whole screen with a color that fades out. A static Play method sets the shared color
 * and strength, then creates a GameObject carrying this component. Awake runs during AddComponent
 * and reads those statics to build a small solid texture. OnGUI draws the texture over the screen
 * with falling alpha, and the object destroys itself once alpha reaches zero, which frees the
 * texture.
 */
using System;
using UnityEngine;


namespace Util
{
    public class FlashEffect : MonoBehaviour
    {
        /// <summary>
        /// Static so the Play methods can pass values into Awake; they must be set before
        /// AddComponent, because Awake reads them at once.
        /// </summary>
        static Color color = Color.white;
        static float power = 1f;

        Texture2D texture;
        float alpha;


        public static void Play()
        {
            color   =       Color.white;
            power   =       1;
            new GameObject("Flash").AddComponent<FlashEffect>();
        }

        public static void Play(float s_power)
        {
            color   =       Color.white;
            power   =       s_power;
            new GameObject("Flash").AddComponent<FlashEffect>();
        }
        public static void PlayColor(Color s_clr, float s_power)
        {
            color   =       s_clr;
            power   =       s_power;
            new GameObject("Flash").AddComponent<FlashEffect>();
        }

        void Awake()
        {
            texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
            for (int y = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    texture.SetPixel(x, y, color);
                }
            }

            texture.Apply();
            // Power is the starting alpha; a value above 1 is clamped on the first OnGUI call, and
            // 0 removes the object on that call.
            alpha = power;
        }

        void OnGUI()
        {
            // Subtracts twice the frame time per call, so a flash of power 1 lasts about half a
            // second at one call per frame; OnGUI can run several times per frame, and each call
            // fades it further.
            float fade = Mathf.Clamp01(Time.deltaTime * 2f);
            alpha = Mathf.Clamp01(alpha - fade);

            // White with alpha keeps the texture's own color and sets only its transparency.
            GUI.color = new Color(1f, 1f, 1f, alpha);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), texture);

            if (alpha == 0)
            {
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            // A Texture2D is not freed along with its GameObject, so it is destroyed explicitly.
            UnityEngine.Object.Destroy(texture);
        }
    }
}
