/*
 * Builds a debug panel at runtime. Controls are instantiated from Resources prefabs into
 * contentPanel. Every control added after a title starts hidden and joins that title's list, so
 * clicking the title shows or hides the group. Each control's handler clears this panel's status
 * and posts one through TechMgr.Backdoor before it runs the caller's delegate.
 */
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class OGBackdoorPanelScript : MonoBehaviour {
  public Canvas canvas;
  public Transform contentPanel;
  public GameObject view;
  public Text statusText;
  private void Start() {
    var scaler = canvas.GetComponent<CanvasScaler>();
    // Portrait swaps the width and height of the reference resolution (640x1136 versus 1136x640),
    // so the CanvasScaler scales against the matching aspect.
    if (OGKey.IsPortrait) {
      scaler.referenceResolution = new Vector2(640, 1136);   
    } else {
      scaler.referenceResolution = new Vector2(1136, 640);
    }

  }

  /// <summary>
  /// Walks every interface and every unicast address and keeps overwriting the result, so the last
  /// IPv4 address found wins; returns null when there is none or when enumeration throws, and the
  /// exception is only logged.
  /// </summary>
  private string GetLocalIPv4() {
    string strLocalIP = null;
    try {
      foreach(NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces()) {
        IPInterfaceProperties p = n.GetIPProperties();                  // IP Interface Properties
        foreach(UnicastIPAddressInformation addr in p.UnicastAddresses) {
          if (addr.Address.AddressFamily == AddressFamily.InterNetwork) { // Network Interface
            strLocalIP = addr.Address.ToString();                       // IP Address
          }
        }
      }
    } catch(Exception e) {
      UnityEngine.Debug.Log("in GetLocalIPv4: Exception = " + e);
    }
    return strLocalIP;
  }

  public void Show() {
    view.SetActive(true);
    var address = Network.player.ipAddress;
    statusText.text = string.Format("Open [ http://{0}:8888 ] in Macbook", address);
  }
  public void Hide() {
    view.SetActive(false);
    TechMgr.Backdoor.OnBackdoorPanelHide();
  }
  public delegate void OnClickEvent();
  /// <summary>
  /// AddTitle must have run first, because the new button is added to the current title's list; the
  /// button stays hidden until that title is clicked.
  /// </summary>
  public void AddButton(string label, OnClickEvent onClickMethod) {
    GameObject gobj = Instantiate(Resources.Load<GameObject>("OGBackdoorButton"));
    Button button = gobj.GetComponent<Button>();
    button.GetComponentInChildren<Text>().text = label;
    // The caller's delegate runs last, so any status it writes comes after the cleared text and
    // the "Command Sent" message.
    button.onClick.AddListener(() => {
      SetStatus(string.Empty);
      TechMgr.Backdoor.SetStatus("Command Sent");
      onClickMethod();
    });
    gobj.transform.SetParent(contentPanel, false);
    gobj.SetActive(false);
    m_currTitle.m_objs.Add(gobj);

  }
  public Text AddButtonAndGetText(string label, OnClickEvent onClickMethod) {
    GameObject gobj = Instantiate(Resources.Load<GameObject>("OGBackdoorButton"));
    Button button = gobj.GetComponent<Button>();
    Text buttonText = button.GetComponentInChildren<Text>();
    buttonText.text = label;
    button.onClick.AddListener(() => {
      SetStatus(string.Empty);
      TechMgr.Backdoor.SetStatus("Command Sent");
      onClickMethod();
    });
    gobj.transform.SetParent(contentPanel, false);
    gobj.SetActive(false);
    m_currTitle.m_objs.Add(gobj);
    return buttonText;
  }

  private OGBackdoorTitleScript m_currTitle;
  public void AddTitle(string label) {
    GameObject gobj = Instantiate(Resources.Load<GameObject>("OGBackdoorTitle"));
    gobj.GetComponent<Text>().text = label;
    gobj.transform.SetParent(contentPanel, false);

    // Later buttons, spacings and input fields attach to this title until another AddTitle call
    // replaces it.
    this.m_currTitle = gobj.GetComponent<OGBackdoorTitleScript>();
  }
  public void AddSpacing() {
    GameObject gobj = Instantiate(Resources.Load<GameObject>("OGBackdoorSpacing"));
    gobj.transform.SetParent(contentPanel, false);
    // Without a title, the spacing stays visible and belongs to no group.
    if (this.m_currTitle != null) {
      this.m_currTitle.m_objs.Add(gobj);
      gobj.SetActive(false);
    }
  }
  public delegate void OnEndEditEvent(string str);
  public void AddInputField(string placeholderStr, string defaultText, OnEndEditEvent onEndEditMethod) {
    GameObject gobj = Instantiate(Resources.Load<GameObject>("OGBackdoorInputField"));
    InputField inputField = gobj.GetComponent<InputField>();
    // The prefab needs a child named "Placeholder" with a Text component, and like a button this
    // needs a current title.
    Transform placeholderTransform = gobj.transform.Find("Placeholder");
    Text placeholder = placeholderTransform.GetComponent<Text>();
    placeholder.text = placeholderStr;
    inputField.text = defaultText;
    inputField.onEndEdit.AddListener((string str) =>    {
      SetStatus(string.Empty);
      TechMgr.Backdoor.SetStatus("Command Sent");
      onEndEditMethod(str);
    });
    gobj.transform.SetParent(contentPanel, false);
    gobj.SetActive(false);
    m_currTitle.m_objs.Add(gobj);
  }

  public void SetStatus(string text) {
    // Stops any coroutine started under this name on this component before the text is replaced.
    StopCoroutine("SetStatusWaitingCoroutine");
    statusText.text = text;
  }
}
