using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Phonics
{
    /// <summary>
    /// Shows a number as one child Image per digit, each named after its digit ("0".."9"), left
    /// to right.
    /// </summary>
    public class ImageNumber : MonoBehaviour
    {
        /// <summary>
        /// Sprite of each digit, index 0 to 9. A digit without a sprite keeps a blank Image.
        /// </summary>
        [SerializeField] private Sprite[] _digitSprites;

        private List<GameObject> _digitLst = new List<GameObject>();

        public void SetNumber(int s_number)
        {
            // The digits of the previous number are replaced, not reused.
            for (int i = 0; i < _digitLst.Count; i++)
            {
                Destroy(_digitLst[i]);
            }
            _digitLst.Clear();

            string t_str = s_number.ToString();
            for (int i = 0; i < t_str.Length; i++)
            {
                // A minus sign has no image.
                if (!char.IsDigit(t_str[i]))
                {
                    continue;
                }

                int t_digit = t_str[i] - '0';
                GameObject t_obj = new GameObject();
                t_obj.name = t_digit.ToString();
                t_obj.transform.SetParent(transform);
                t_obj.transform.localScale = Vector3.one;
                Image t_img = t_obj.AddComponent<Image>();
                if (_digitSprites != null && t_digit < _digitSprites.Length)
                {
                    t_img.sprite = _digitSprites[t_digit];
                }
                _digitLst.Add(t_obj);
            }
        }
    }
}
