/*
 * Finds the user's country with an authenticated request to the GeoIP service inside a coroutine
 * that DetectCountry starts on this component. Once the request finishes, the answer text is
 * parsed twice. JsonUtility fills GeoipAnswer with the ISO code and geoname id, and SimpleJSON
 * reads the country's names object. The delegate then gets either the result or the failure
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Finds the user's country through the GeoIP web service (OGKey.OGGeoipUrl, basic auth with
/// OGKey.OGGeoipUserID and OGKey.OGGeoipLicenseKey).
/// </summary>
public class OGGeoip : MonoBehaviour
{
    /// <summary>
    /// names holds the country's name per language ("en", "de", ...). On failure the call gets
    /// (false, "", 0, null).
    /// </summary>
    public delegate void OnCountryDetectedDelegate(bool isDetectSuccess, string iso_code, int geoname_id, JSONNode names);

    [Serializable]
    public class GeoipAnswer
    {
        public GeoipCountry country;
    }

    [Serializable]
    public class GeoipCountry
    {
        public string iso_code;
        public int geoname_id;
    }

    public void DetectCountry(OnCountryDetectedDelegate onCountryDetected)
    {
        StartCoroutine(DetectCountryCoroutine(onCountryDetected));
    }

    private IEnumerator DetectCountryCoroutine(OnCountryDetectedDelegate onCountryDetected)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string credentials = OGKey.OGGeoipUserID + ":" + OGKey.OGGeoipLicenseKey;
        // Basic auth takes the user ID and licence key joined by a colon, encodes them as ASCII
        // and then as Base64.
        headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(credentials)));
        // With null post data, WWW sends a GET request that carries these headers.
        using (WWW www = new WWW(OGKey.OGGeoipUrl, null, headers))
        {
            yield return www;
            GeoipAnswer answer = null;
            JSONNode names = null;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    answer = JsonUtility.FromJson<GeoipAnswer>(www.text);
                    names = JSONNode.Parse(www.text)["country"]["names"];
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[OGGeoip] Unreadable answer: " + e.Message);
                }
            }
            else
            {
                Debug.LogWarning("[OGGeoip] DetectCountry failed: " + www.error);
            }

            // A request that succeeds can still count as a failure here, for example when an
            // answer like {} leaves iso_code empty.
            if (answer == null || answer.country == null || string.IsNullOrEmpty(answer.country.iso_code))
            {
                onCountryDetected(false, string.Empty, 0, null);
                yield break;
            }
            onCountryDetected(true, answer.country.iso_code, answer.country.geoname_id, names);
        }
    }
}
