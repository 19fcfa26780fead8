using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A round bar from 0 to 1, with an optional text showing its percentage and a glow.
/// </summary>
public class CircleBarBehaviour : MonoBehaviour
{
    public Text valueText;
    public GameObject glow;

    public float Value { get; private set; }

    public void SetValue(float value, bool instant)
    {
        Value = Mathf.Clamp01(value);
        if (valueText != null)
        {
            valueText.text = Mathf.RoundToInt(Value * 100) + "%";
        }
    }

    public void Glow(bool glow)
    {
        if (this.glow != null)
        {
            this.glow.SetActive(glow);
        }
    }
}
