using System.Collections;
using UnityEngine;

/// <summary>
/// Makes a lighter's fire go out for a moment now and then.
/// </summary>
public class LightFault : MonoBehaviour
{
    public float faultTime = 0.1f;

    public void StartFault(LighterBehaviour lighter)
    {
        StartCoroutine(Fault(lighter));
    }

    private IEnumerator Fault(LighterBehaviour lighter)
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(2f, 5f));
            lighter.fireEffect.ForEach(o => o.SetActive(false));
            yield return new WaitForSeconds(faultTime);
            lighter.fireEffect.ForEach(o => o.SetActive(true));
        }
    }
}
