/*
 * Holds one popup's registration (its name, class type, prefab name and int callback), with the
 * view reference starting as null.
 */
using UnityEngine.Events;
using System;

namespace Phonics
{
	public class PopupInfo
	{
		public POPUPNAME popNm;
		public ICstmPopup popVw;

		public Type clssTp;
		public string prefebNm = "";

		public UnityAction<int> listener;


		public PopupInfo(POPUPNAME s_popNm, Type s_clssTp, string s_prefebNm, UnityAction<int> s_listener)
		{
			this.popNm = s_popNm;
			this.clssTp = s_clssTp;
			this.prefebNm = s_prefebNm;

			this.popVw = null;
			this.listener = s_listener;
		}
	}
}
