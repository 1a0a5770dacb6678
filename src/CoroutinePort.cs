/*
 * Empty MonoBehaviour; CoroutinePortInstaller binds a scene instance for injection.
 */
using UnityEngine;

public class CoroutinePort : MonoBehaviour
{
    
}
