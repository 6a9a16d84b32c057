/*
 * Writes "v" plus the app version into this object's legacy Text at start, so 1.2.0 shows as
 * v1.2.0.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour
{
    void Start()
    {
        this.gameObject.GetComponent<Text>().text = "v" + Application.version.ToString();
    }

}
