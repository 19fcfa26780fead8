/*
 * Sets this image's height every frame, in edit mode as well, to percent of the parent's rect
 * height. percent is a fraction: 0.25 with a 400-unit-tall parent gives 100.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Image))]
public class PercentageAnchor : MonoBehaviour
{
    private Image _image;
    public float percent;

    Image image
    {
        get
        {
            if(_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    void Update()
    {
        (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((transform.parent as RectTransform).rect.height * percent));
    }
}
