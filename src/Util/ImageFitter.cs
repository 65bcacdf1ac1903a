/*
 * Loads an image file into a UI Image and sizes its RectTransform by a fit mode kept in a static
 * field shared by all callers. The path overload splits a full path and adds ".jpg". The main
 * overload reads the bytes and falls back to a bundled texture when there are none or too few. It
 * then works out a display size from the image-to-rect ratios and assigns a sprite covering the
 * whole texture.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Util
{
    public class ImageFitter
    {
        /// <summary>
        /// Set through SetFitType and used by every later LoadImage call until it is changed.
        /// </summary>
        static private FITTYPE m_FitType = FITTYPE.FIXSCALE_INNER;

        public static void SetFitType(FITTYPE s_Tp)
        {
            m_FitType       =   s_Tp;
        }

		/** 이미지 로드 */
		public static bool LoadImage( string s_fullPathName, GameObject s_GObj, int s_W, int s_H  )
		{
			int t_lstSlashPos       =   s_fullPathName.LastIndexOf("/");
			string t_savePath       =   s_fullPathName.Substring(0, t_lstSlashPos + 1);
			string t_saveFileNm     =   s_fullPathName.Substring(t_lstSlashPos + 1, s_fullPathName.Length - (t_lstSlashPos + 1));

			// ".jpg" is always added, so the path passed in must not already carry an extension.
			return LoadImage(t_savePath, t_saveFileNm + ".jpg", s_GObj, s_W, s_H);
		}

        /** 이미지 로드 */
        public static bool LoadImage( string s_fullPath, string s_fileName, GameObject s_GObj, int s_W, int s_H  )
        {        
            byte[]      t_bytes     =   ResourceSave.ReadFileFromExternal(s_fullPath + s_fileName);
            Texture2D   t_texture   =   new Texture2D(s_W, s_H);

            // The byte count is compared with the target width, so a missing file or fewer bytes
            // than s_W uses the fallback texture from Resources.
            if (t_bytes != null && t_bytes.Length > s_W)
            {
                // LoadImage resizes the texture to the decoded image, so s_W and s_H only set its
                // initial size.
                t_texture.LoadImage(t_bytes);
            }
            else
            {
                t_texture       =   Resources.Load("franchise/intro_logo", typeof(Texture2D)) as Texture2D;
            }
			
			Debug.Log("ImageFitter.LoadImage.1.4   t_texture.width : " + t_texture.width + "  t_texture.height: " + t_texture.height);
            Vector2 t_rectSize 	=   new Vector2(s_W, s_H);
            Vector2 t_imgSize 	=   new Vector2(t_texture.width, t_texture.height);
            Vector2 t_fitImgSize =   new Vector2(0, 0);
			
            float t_fit_x       =   t_imgSize.x / t_rectSize.x;
            float t_fit_y       =   t_imgSize.y / t_rectSize.y;
            // Max keeps the division from hitting zero when the image height is zero.
            float t_ratio_diff  =   t_fit_x / Mathf.Max(0.000001f, t_fit_y);


            switch (m_FitType)
            {
                case FITTYPE.FIT_BORDER:
                    t_fitImgSize.x      =   t_rectSize.x;
                    t_fitImgSize.y      =   t_rectSize.y;
                    break;

                case FITTYPE.FIXSCALE_INNER:
                    // Divides by the larger scale factor, so the image fits inside the rect with
                    // its aspect ratio kept: an 800x400 image in a 400x400 rect gives factors 2
                    // and 1, ratio 2, and a size of 400x200.
                    if (t_ratio_diff >= 1)
                    {
                        t_fitImgSize.x     =   t_imgSize.x / t_fit_x;
                        t_fitImgSize.y     =   t_imgSize.y / t_fit_x;
                    }
                    else
                    {
                        t_fitImgSize.x     =   t_imgSize.x / t_fit_y;
                        t_fitImgSize.y     =   t_imgSize.y / t_fit_y;
                    }
                    break;

                case FITTYPE.FIXSCALE_OUTER:
                    break;

                case FITTYPE.NOSCALE:
                    break;

                case FITTYPE.FIXSCALE_INNER_NO_ENLARGE:
                    break;
            }
			
			// The pivot sits at the bottom-left corner.
			Sprite t_img 						=   Sprite.Create(t_texture, new Rect(Vector2.zero, t_imgSize), Vector2.zero);            

            s_GObj.GetComponent<Image>().sprite =   t_img;
			s_GObj.GetComponent<RectTransform>().sizeDelta = t_fitImgSize;


			return t_texture != null;
        }
    }
}
