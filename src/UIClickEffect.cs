/*
 * Component with an empty Update, so it adds no behavior to its object.
 */
using UnityEngine;

public class UIClickEffect : MonoBehaviour
{
    void Update()
    {
        
    }
}
