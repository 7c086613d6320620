using System.Collections;
using UnityEngine;

/// <summary>
/// Small shared animations. Registers itself as Singleton&lt;OGAnimation&gt; when it wakes.
/// </summary>
public class OGAnimation : MonoBehaviour
{
    void Awake()
    {
        Singleton<OGAnimation>.Instance = this;
    }

    /// <summary>
    /// Jolts target around its local position for time seconds, up to amount * 100 units off,
    /// then puts it back.
    /// </summary>
    public void Shake(GameObject target, float time, float amount)
    {
        StartCoroutine(ShakeAnim(target, time, amount * 100f));
    }

    IEnumerator ShakeAnim(GameObject target, float time, float range)
    {
        Vector3 origin = target.transform.localPosition;
        float end = Time.time + time;
        while (Time.time < end)
        {
            target.transform.localPosition = origin + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0f);
            yield return null;
        }
        target.transform.localPosition = origin;
    }
}
