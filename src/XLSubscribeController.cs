/*
 * Holds inspector references to the panels and input fields for a mobile-number and password
 * subscription flow and for a reset flow. Its Start and Update contain no code, so it only keeps
 * these references for use elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class XLSubscribeController : MonoBehaviour
{

    [Header("Indonesia Subsciption Panel")]
    [SerializeField]
    GameObject InputPasswordPanel = null;

    [SerializeField]
    TMP_InputField PasswordInputField;

    [SerializeField]
    GameObject InputMobilePanel = null;

    [SerializeField]
    TMP_InputField MobileInputField;

    [Header("Reset Panel")]
    [SerializeField]
    GameObject ResetMobilePanel = null;

    [SerializeField]
    TMP_InputField ResetMobileInputField;

    [SerializeField]
    GameObject ResetCodePanel = null;

    [SerializeField]
    TMP_InputField ResetCodeInputField;

    void Start()
    {

    }

    void Update()
    {

    }
}
