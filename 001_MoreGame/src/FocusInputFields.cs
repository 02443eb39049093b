using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TORVILOR.MODULE
{
    /// <summary>
    /// Clears the hint an InputField shows the first time the player taps it, so typing starts empty.
    /// </summary>
    public class FocusInputFields : MonoBehaviour, IPointerDownHandler
    {
        private bool focused;

        public void OnPointerDown(PointerEventData eventData)
        {
            InputField field = GetComponent<InputField>();
            if (field == null || focused)
                return;
            focused = true;
            field.text = "";
        }
    }
}
