/*
 * Converts colors between hex strings, packed 32- and 24-bit unsigned integers and Unity Color
 * values, mapping each 8-bit channel to the 0..1 range by 255.
 */
using System;
using UnityEngine;

namespace Util
{
    public class ColorUtil
    {
        public static Color HexToColor(string hex)
        {
            hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
            hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
            byte a = 255;//assume fully visible unless specified in hex
            // Needs at least six hex digits once the prefixes are removed, or Substring throws;
            // "#FF8000" gives r 255, g 128, b 0 and the default alpha 255.
            byte r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
            //Only use alpha if the string has enough characters
            if (hex.Length >= 8) {
                a = byte.Parse (hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber);
            }
            // The Color32 converts implicitly to Color, dividing each byte by 255.
            return new Color32 (r, g, b, a);
        }
        public static string ColorToHex(Color s_clr)
        {
            // Casting truncates: 0.5 * 255 = 127.5 becomes 127, so a round trip through hex can
            // lose up to one step per channel.
            int t_red	=	( int )( s_clr.r * 255 );
            int t_green	=	( int )( s_clr.g * 255 );
            int t_blue	=	( int )( s_clr.b * 255 );
            int t_alpha	=	( int )( s_clr.a * 255 );

            // The output order is RRGGBBAA with alpha always present, which HexToColor reads back
            // because it takes alpha from characters six and seven.
            return string.Format("#{0}{1}{2}{3}",t_red.ToString("X2"), t_green.ToString("X2"), t_blue.ToString("X2") , t_alpha.ToString("X2"));
        }
        public static UInt32 ColorToInt32(Color s_clr)
        {
            // Packs as ARGB with alpha in the top byte, matching ToARGB; channels must lie in
            // 0..1, since a value above 1 exceeds 255 and carries into the next byte.
            uint t_alpha = (uint)( s_clr.a * 255 ) << 24;
            uint t_red	= (uint)( s_clr.r * 255 ) << 16;
            uint t_green = (uint)( s_clr.g * 255 ) <<  8;
            uint t_blue	= (uint)( s_clr.b * 255 );
            return (t_alpha + t_red + t_green + t_blue);
        }
        public static UInt32 ColorToInt24(Color s_clr)
        {
            uint t_red	= (uint)( s_clr.r * 255 ) << 16;
            uint t_green = (uint)( s_clr.g * 255 ) <<  8;
            uint t_blue	= (uint)( s_clr.b * 255 );
            return (t_red + t_green + t_blue);
        }


        public static Color ToARGB(uint val)
        {
            const float t_readScale = 1.0f / 255.0f;

            Color clr = Color.black;
            clr.a = t_readScale * ((val >> 24) & 0xFF);
            clr.r = t_readScale * ((val >> 16) & 0xFF);
            clr.g = t_readScale * ((val >> 8) & 0xFF);
            clr.b = t_readScale * ((val >> 0) & 0xFF);

            return clr;
        }
        public static Color ToRGB(uint val)
        {
            const float t_readScale = 1.0f / 255.0f;

            // Starting from Color.black leaves alpha at 1, because a 24-bit value holds no alpha.
            Color clr = Color.black;
            clr.r = t_readScale * ((val >> 16) & 0xFF);
            clr.g = t_readScale * ((val >> 8) & 0xFF);
            clr.b = t_readScale * ((val >> 0) & 0xFF);

            return clr;
        }
    }
}
