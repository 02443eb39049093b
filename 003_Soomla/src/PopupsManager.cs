/*
 * Maps Popups values to PopupController objects set in the inspector. ShowPopup activates the
 * entries of the requested type and deactivates all others. HideAll deactivates everything.
 * GetPopup looks a popup up without changing what is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zenrario.core.base_classes;
using ContainerCore.Main;
using UnityEngine;

public class PopupsManager : MonoBehaviour
{
    [Serializable]
    private class PopupKeyValue
    {
        [SerializeField]
        private string name;

        [SerializeField]
        private Popups popupType;

        [SerializeField]
        private PopupController popup;

        public Popups PopupType => popupType;
        public PopupController Popup => popup;
    }
    
    [SerializeField]
    private List<PopupKeyValue> popups;

    public void HideAll()
    {
        foreach(var popup in popups)
        {
            popup.Popup.gameObject.SetActive(false);
        }
    }

    public PopupController ShowPopup(Popups _popupType)
    {
        PopupController result = null;
        foreach(var popup in popups)
        {
            var setActive = popup.PopupType == _popupType;
            popup.Popup.gameObject.SetActive(setActive);
            if (setActive)
            {
                // If several entries share the type, all of them are activated and the last one is
                // returned. Returns null when none match.
                result = popup.Popup;
            }
        }
        return result;
    }

    public PopupController GetPopup(Popups _type)
    {
        // First throws InvalidOperationException when no entry has the requested type.
        return popups.First(_p => _p.PopupType == _type).Popup;
    }
}
