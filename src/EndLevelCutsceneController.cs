using UnityEngine;
using LANRAREX.Unity;

/// <summary>
/// Holds the game and cutscene camera references; it has no behaviour.
/// </summary>
public class EndLevelCutsceneController : MonoBehaviour
{
    [SerializeField]
    private GameObject GameCamera;

    [SerializeField]
    private GameObject CutsceneCamera;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
