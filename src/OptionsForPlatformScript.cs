/*
 * Turns on only the options panel whose platform matches the game manager's app type and turns the
 * other two off. reset forwards to every panel's OptionsScript, including the panels that are
 * inactive, so all of them are reset whichever platform is running.
 */
using UnityEngine;

public class OptionsForPlatformScript : MonoBehaviour {

  public GameObject goOptionsWEB;
  public GameObject goOptionsPC;
  public GameObject goOptionsMOBILE;

  void Start() {
    goOptionsWEB.SetActive(SingletonScript<GameManagerScript>.Instance.appType == GameManagerScript.AppType.WEB);
    goOptionsPC.SetActive(SingletonScript<GameManagerScript>.Instance.appType == GameManagerScript.AppType.PC);
    goOptionsMOBILE.SetActive(SingletonScript<GameManagerScript>.Instance.appType == GameManagerScript.AppType.MOBILE);
  }

  public void reset() {
    goOptionsWEB.GetComponent<OptionsScript>().reset();
    goOptionsPC.GetComponent<OptionsScript>().reset();
    goOptionsMOBILE.GetComponent<OptionsScript>().reset();
  }
}
