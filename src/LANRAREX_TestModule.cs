using UnityEngine;
using LANRAREX.UI;

/// <summary>
/// Empty MonoBehaviour; both Unity callbacks do nothing.
/// </summary>
public class LANRAREX_TestModule : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
