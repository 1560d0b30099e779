using UnityEngine;

/// <summary>
/// The Start and Update bodies are empty, so this component does nothing yet.
/// </summary>
public class ScoreManager : MonoBehaviour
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
