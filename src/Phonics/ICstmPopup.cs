using UnityEngine;
using UnityEngine.Events;

namespace Phonics
{
    /// <summary>
    /// What PopupMngr calls on a popup view; ModePopBase implements it for every popup.
    /// </summary>
    public interface ICstmPopup
    {
        void Create(string s_prefebNm);
        GameObject GetPopupView();
        bool IsReady();
        void DrawPopup();
        void ClosePopup();
        void StartListening(UnityAction<int> s_listener);
    }
}
