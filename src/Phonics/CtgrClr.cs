/*
 * Holds a category's main color and three sub colors, each opaque white until a caller sets it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Phonics{
	public class CtgrClr{
		public Color mainColor = new Color32(0xFF,0xFF,0xFF,0xFF);
		public Color subColor1 = new Color32(0xFF,0xFF,0xFF,0xFF);
		public Color subColor2 = new Color32(0xFF,0xFF,0xFF,0xFF);
		public Color subColor3 = new Color32(0xFF,0xFF,0xFF,0xFF);
	}
}
