// Stand-in for the UI kit's progress bar: a value from 0 to 1 with change and done callbacks.
using System;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    float m_Value;
    bool m_DoneSent;
    Action<float> m_OnChange;
    Action m_OnDone;

    public float Value
    {
        get => m_Value;
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == m_Value) return;
            m_Value = v;
            m_OnChange?.Invoke(v);
        }
    }

    public void OnChange(Action<float> onChange) => m_OnChange = onChange;
    public void OnDone(Action onDone) => m_OnDone = onDone;

    /// <summary>Reports done once the bar is full.</summary>
    public void Update()
    {
        if (m_Value >= 1f && !m_DoneSent)
        {
            m_DoneSent = true;
            m_OnDone?.Invoke();
        }
    }
}
