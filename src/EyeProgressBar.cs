using UnityEngine;
using UnityEngine.UI;

public class EyeProgressBar : CircleBarBehaviour
{

    static float range;
    void Start()
    {
        // Hidden on game versions before 2256, matching the version check on the wear stats.
        if (Singleton<DBController>.Instance.GetGameVersion() < 2256)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (Singleton<LightController>.Instance == null ||
            Singleton<LightController>.Instance.Upgrader == null ||
            Singleton<BuffController>.Instance == null)
        {
            return;
        }

        // Range derived from the light upgrade: max × 15 × buff + 5, e.g. max 2 with buff 1 gives
        // 35.
        range = Singleton<LightController>.Instance.Upgrader.GetMaxValue() * 15f * Singleton<BuffController>.Instance.GetDogLightModify() + 5f;

        // Fill is (range + dog y) / range, so a y of 0 fills fully and -range empties the bar.
        SetValue((range + DogBehaviour.DOG_POS_IN_CURRENT_FRAME.y) / range, false);
    }
}
