/*
 * Clicking the title flips the active state of each object in its list; a null or empty list does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OGBackdoorTitleScript : MonoBehaviour {
  public List<GameObject> m_objs;
  public void OnTitleClick() {
    if (m_objs != null && m_objs.Count > 0) {
      foreach (var obj in m_objs) {
        obj.SetActive(!obj.activeSelf);
      }
    }
  }
}
